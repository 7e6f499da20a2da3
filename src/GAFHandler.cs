using UnityEngine;
using System.Collections.Generic;

using GAF.Core;

using UnityEngine.Events;



public class GAFHandler : MonoBehaviour {
	public List<int> soundFrames;
	public List<string> soundNames;

	public UnityEvent endOfMovieAction;

	protected bool began = false;
	protected bool finished = false;

	protected int frame;
	protected int totalFrames;
	
	protected GAFMovieClip gafMovie;
	protected GAFBakedMovieClip gafBakedMovie;
	protected Dictionary<int, string> soundEvents;
	protected Dictionary<int, bool> playedSound;

	void Awake() {
		gafMovie = GetComponent<GAFMovieClip>();
		gafBakedMovie = GetComponent<GAFBakedMovieClip>();
		
		soundEvents = new Dictionary<int, string>();
		// Frames and names are paired by index. Extra entries in the longer list are ignored, and
		// a repeated frame keeps its last name.
		for (int i=0; i<soundFrames.Count && i<soundNames.Count; i++) {
			soundEvents[soundFrames[i]] = soundNames[i];
		}
		
		playedSound = new Dictionary<int, bool>();
		// -1 means no frame has been processed yet.
		frame = -1;
	}

	/// <summary>
	/// Follows the clip's current frame: each frame passed plays its sound once, and the first
	/// Update that finds the movie finished invokes endOfMovieAction, once.
	/// </summary>
	void Update() {
		if (finished) return;

		GAFMovieClip clip = gafMovie != null ? gafMovie : gafBakedMovie;
		if (clip == null) return;
		int current = clip.currentFrame;
		bool playing = clip.playing;
		totalFrames = clip.frameCount;

		// Nothing counts until the clip has started playing.
		if (!began) {
			if (!playing) return;
			began = true;
		}

		// Steps through every frame up to the clip's, so a sound on a frame the clip skipped
		// still plays.
		while (frame < current) {
			frame++;
			if (soundEvents.ContainsKey(frame) && !playedSound.ContainsKey(frame)) {
				playedSound[frame] = true;
				SoundManager.PlaySound(soundEvents[frame], 1);
			}
		}

		// Finished on reaching the last frame, or when the clip stops playing before it.
		if (frame >= totalFrames - 1 || !playing) {
			finished = true;
			if (endOfMovieAction != null) endOfMovieAction.Invoke();
		}
	}
}
