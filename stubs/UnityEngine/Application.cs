// Stand-in for the Unity engine's Application: platform (a desktop one unless the host sets another),
// dataPath, frame rate settings, which scenes can be loaded, and URL/quit requests (recorded only).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application {
		internal static RuntimePlatform currentPlatform = RuntimePlatform.LinuxPlayer;
		internal static string data;
		internal static List<string> openedUrls = new List<string>();
		internal static bool quitRequested;

		public static RuntimePlatform platform { get { return currentPlatform; } }
		public static bool isEditor { get { return currentPlatform == RuntimePlatform.WindowsEditor || currentPlatform == RuntimePlatform.OSXEditor || currentPlatform == RuntimePlatform.LinuxEditor; } }
		public static bool isMobilePlatform { get { return currentPlatform == RuntimePlatform.Android || currentPlatform == RuntimePlatform.IPhonePlayer; } }
		public static string dataPath { get { return data ?? Directory.GetCurrentDirectory(); } }
		public static string persistentDataPath { get { return dataPath; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }

		public static bool CanStreamedLevelBeLoaded(string levelName) {
			return levelName != null && SceneManagement.SceneManager.builders.ContainsKey(levelName);
		}

		public static void OpenURL(string url) { openedUrls.Add(url); }
		public static void Quit() { quitRequested = true; }

		internal static void Reset() {
			currentPlatform = RuntimePlatform.LinuxPlayer;
			data = null;
			openedUrls.Clear();
			quitRequested = false;
			runInBackground = false;
			targetFrameRate = -1;
		}
	}
}
