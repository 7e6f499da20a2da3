// Stand-in for the Unity engine's AudioListener: the global volume and pause values.
namespace UnityEngine {
	public class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
