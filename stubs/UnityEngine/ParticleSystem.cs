// Stand-in for the Unity engine's ParticleSystem: whether it is playing; nothing is simulated.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
