// Stand-in for the Unity engine's Application: platform (a desktop one unless the host sets another),
// dataPath, frame rate settings and which scenes can be loaded.
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application {
		internal static RuntimePlatform currentPlatform = RuntimePlatform.LinuxPlayer;
		internal static string data;

		public static RuntimePlatform platform { get { return currentPlatform; } }
		public static string dataPath { get { return data ?? Directory.GetCurrentDirectory(); } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		public static bool CanStreamedLevelBeLoaded(string levelName) {
			return levelName != null && SceneManagement.SceneManager.builders.ContainsKey(levelName);
		}

		internal static void Reset() {
			currentPlatform = RuntimePlatform.LinuxPlayer;
			data = null;
			runInBackground = false;
			targetFrameRate = -1;
		}
	}
}
