// Stand-in for the Unity engine's Animator: a playback speed (a value only).
namespace UnityEngine {
	public class Animator : Behaviour {
		public float speed { get; set; } = 1f;
	}
}
