// Stand-in for the GAF plug-in's movie clip component (namespace GAF.Core): no drawing, it only
// counts its frames while playing, which is all GAFHandler reads.
using UnityEngine;

namespace GAF.Core {

	public class GAFMovieClip : MonoBehaviour {
		// Frames in the movie; set on the prefab.
		public int frameCount = 1;
		// Starts playing as soon as it exists and stops on its last frame.
		public bool playing = true;
		public int currentFrame = 0;

		// One frame a step while game time runs, so a paused game holds the movie.
		protected void Update() {
			if (!playing || Time.timeScale == 0f) return;
			if (currentFrame < frameCount - 1) currentFrame++;
			else playing = false;
		}
	}
}
