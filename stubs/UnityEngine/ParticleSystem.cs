// Stand-in for the Unity engine's ParticleSystem: whether it is playing and how many particles were
// asked for; nothing is simulated.
namespace UnityEngine {
	public class ParticleSystem : Component {
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public int emitted { get; private set; }

		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Emit(int count) { emitted += count; }
	}
}
