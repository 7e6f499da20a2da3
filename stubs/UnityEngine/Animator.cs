// Stand-in for the Unity engine's Animator: a playback speed and the last state asked for (values only).
namespace UnityEngine {
	public class Animator : Behaviour {
		public float speed { get; set; } = 1f;
		public string lastPlayed { get; private set; }

		public void Play(string stateName) { lastPlayed = stateName; }
	}
}
