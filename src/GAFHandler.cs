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
}
