using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All state is static and lives on one object kept across scene loads, so Init runs only once.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager inst;
	public static float masterVolume = 0.5f;

	public static float pausedTime = 0;
	public static string pausedMusic = string.Empty;

	private static bool initialised = false;
	private static bool musicMethod = false;
	

	//This object is seperate so it's not destroyed between screens
	public static bool muteSfx = false;
	public static bool muteMusic = false;		
	public static string currentMusic;
	public static GameObject go;	
	public static Dictionary<string, SfxCall> queue;
	public static Dictionary<string, AudioClip> clipLookup;
	public static Dictionary<string, IEnumerator> fadingSounds;
	public static Dictionary<string, SfxLoop> playing;
	public static List<SfxLoop> freeChannels;
	public static List<SfxCall> delayList;
	public static AudioSource sfxChannel;

	public const int TOTAL_CHANNELS = 16;
	public const string TITLE_MUSIC = "intro";

	public const string GAME_MUSIC_A = "trackA";
	public const string GAME_MUSIC_B = "trackB";	

	private void OnApplicationFocus (bool focusStatus) {
		// Losing focus silences all audio through the listener; regaining focus restores it to
		// full.
		AudioListener.volume = focusStatus ? 1 : 0;
	}

	private void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			AudioListener.volume = 0;
		}
	}

	public static void Init () {
		if (initialised) { return; }
		initialised = true;
		go = new GameObject ("SoundManager");
		GameObject.DontDestroyOnLoad (go);

		inst = go.AddComponent<SoundManager> ();	
		
		freeChannels = new List<SfxLoop>();		
		// One of the TOTAL_CHANNELS sources is held back as the shared one-shot channel, leaving
		// 15 loop channels.
		for (int i = 0; i < (TOTAL_CHANNELS-1); i++) {					
			freeChannels.Add(new SfxLoop(go.AddComponent<AudioSource>(),0));
		}

		sfxChannel = go.AddComponent<AudioSource>();
		queue = new Dictionary<string, SfxCall>();
		playing = new Dictionary<string, SfxLoop>();
		clipLookup = new Dictionary<string, AudioClip>();
		fadingSounds = new Dictionary<string, IEnumerator>();
		delayList = new List<SfxCall>();
				
		var clips = Resources.LoadAll <AudioClip> ("Audio/");		
		for (int i = 0; i < clips.Length; i++) {			
			// Clips are keyed by asset name, so two clips with the same name leave only the last
			// one loaded.
			clipLookup[clips[i].name] = clips[i];
		}		

		currentMusic = string.Empty;				

		muteSfx = PlayerPrefs.GetInt ("muteSfx",0) == 1;
		muteMusic = PlayerPrefs.GetInt("muteMusic", 0) == 1;		
	}
			
	/// <summary>
	/// Adds sound logic to the listed UI buttons
	/// </summary>
	/// <param name="buttons">List of UI buttons.</param>
	public static void AddUIButtonSound (List<UnityEngine.UI.Button> buttons) {
		buttons.ForEach (b => {
			b.onClick.AddListener (() => { 
				UIButtonSound();
			});
		});			
	}


	/// <summary>
	/// Adds sound logic to the single UI button
	/// </summary>
	/// <param name="b">A UI button.</param>
	public static void AddUIButtonSound (UnityEngine.UI.Button b) {
		b.onClick.AddListener (() => UIButtonSound ());			
	}

	/// <summary>
	/// Play a click sound
	/// </summary>
	public static void UIButtonSound() {
		PlaySound ("button");
	}

	/// <summary>
	/// Play a click back sound		
	/// </summary>
	public static void UIBackButtonSound() {
		PlaySound ("button");
	}

	/// <summary>
	/// Queues a distance based sound
	/// </summary>
	/// <param name="name">Name of the sound.</param>
	/// <param name="dist">Distance.</param>
	/// <param name="group">Group with which to limit the sound played</param>		
	/// <param name="volume">Overriden default volume value</param>		
	public static void QueueDistSound (string name, int dist, string group = "", float volume = 1) {			
		// Volume falls off linearly; with distMax 10, a distance of 4 gives 0.6 of the requested
		// volume and 10 or more plays nothing.
		if (dist < distMax) {			
			float vol = ((distMax - dist) * invDistMax) * volume;
			QueueSound (name, vol, group);				
		}			
	}

	/// <summary>
	/// Queues a distance based delay sound.
	/// </summary>
	/// <remarks>
	/// If the delay is 0, it is similar to QueueDistSound
	/// But these sounds are designed to be played simultaneously and not excluded
	/// E.g  they not queable by memax distance
	/// </remarks>
	/// <param name="name">Sound name.</param>
	/// <param name="dist">Distace from the player.</param>
	/// <param name="delay">Default volume.</param>
	/// <param name="volume">Overriden default volume value</param>		
	public static void QueueDistDelaySound (string name, int dist, float volume = 1, int delay = 0) {					
		if (clipLookup.ContainsKey (name) && dist < distMax) {
			float vol = ((distMax - dist) * invDistMax) * volume;
			QueueDelaySound (name, vol, delay);
		}
	}
	

	/// <summary>
	/// Plays a sound directly (bypassing the queue)
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="volume">Volume.</param>
	public static void PlaySound(string name, float volume = 1) {	
		if (!muteSfx && clipLookup.ContainsKey (name)) {
			sfxChannel.PlayOneShot (clipLookup[name], volume * masterVolume);
		}
	}

	/// <summary>
	/// Queues a sound to be played by the end of the frame
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="group">Group.</param>
	public static void QueueSound(string name, float volume = 1, string group = "") {
		if (group == string.Empty) {
			// Within a frame only the loudest request per name, or per group when one is given,
			// survives, so repeats collapse into one play.
			if (!queue.ContainsKey (name) || volume > queue[name].volume) {						
				if (clipLookup.ContainsKey(name)) {
					queue[name] = new SfxCall (clipLookup[name], volume, 0);	
				}					
			}
		} else {
			if (!queue.ContainsKey (group) || volume > queue[group].volume) {						
				if (clipLookup.ContainsKey(name)) {
					queue[group] = new SfxCall (clipLookup[name], volume, 0);
				}					
			}
		}
	}

	public static void QueueDelaySound(string name, float volume = 1, int delay = 0) {
		if (clipLookup.ContainsKey (name)) {	
			delayList.Add(new SfxCall(clipLookup[name], volume, delay));						
		}
	}	

	/// <summary>
	/// Plays the sounds in the managed queue
	/// </summary>
	/// <remarks>It's important that OnFireSoundEvents delegate gets called first. 
	/// Used to create the OnFireSoundEvents listeners</remarks>
	public static void PlayQueue() {
		// While muted the delayed sounds do not count down, but the per-frame queue is still
		// emptied.
		if (!muteSfx) {									
			foreach (SfxCall call in queue.Values) {						
				sfxChannel.PlayOneShot (call.clip, call.volume * masterVolume);							
			}

			// Walking backwards lets finished entries be removed without skipping the next one;
			// delay counts calls to PlayQueue.
			for (int i = delayList.Count-1; i > -1; i--) {
				if (delayList[i].delay > 0) {
					delayList[i].delay--;
				} else {
					sfxChannel.PlayOneShot (delayList[i].clip, delayList[i].volume * masterVolume);
					delayList.RemoveAt(i);
				}
			}			
		}	
		queue.Clear ();
	}

	/// <summary>
	/// Play music
	/// </summary>
	/// <param name="name">Name of the song</param>
	/// <param name="fade">Fade in/out speed</param>
	/// <param name="looping">If the music loops, passed to fade</param>
	/// <param name="startPosition">Start position for playing music</param>
	public static void PlayMusic (string name, float fade = 0, bool looping = true, float startPosition = 0) {			

		//Only start playing a different song than the current one
		if (currentMusic == name || !clipLookup.ContainsKey(name)) { return; }

		// musicMethod marks the loop calls below as music, so they check muteMusic instead of
		// muteSfx.
		musicMethod = true;

		//If there's a current song, fade it out		
		if (currentMusic != string.Empty) {
			if (fade != 0) {
				FadeLoop (currentMusic, 0, fade, looping, startPosition);
			} else {
				//No fade, just cut the music
				StopLoop (currentMusic);
			}
		}

		//Fade in the new song
		if (fade != 0) {
			FadeLoop (name, 1, fade, looping, startPosition);
		} else {
			PlayLoop (name, 1, 1, looping, startPosition);	
		}		

		// currentMusic changes only after the old song's stop or fade has been started under its
		// own name.
		musicMethod = false;
		currentMusic = name;									
	}


	/// <summary>
	/// Stops the music.
	/// </summary>
	/// <param name="fade">Fade out of the music.</param>
	public static void StopMusic(float fade = 0) {	
		if (currentMusic == string.Empty) { return; }

		musicMethod = true;
		if (fade != 0) {
			FadeLoop (currentMusic, 0, fade);
		} else {
			StopLoop (currentMusic);
		}
		musicMethod = false;
		currentMusic = string.Empty;
	}

	/// <summary>
	/// Pauses the music.
	/// </summary>
	/// <param name="fade">Fade out when pausing.</param>
	public static void PauseMusic(float fade = 0) {
		if (currentMusic == string.Empty) { return; }		

		//Store it in case we resume and need to start in the middle of the clip		
		if (playing.ContainsKey(currentMusic)) {			
			// Only the last paused song is remembered; pausedMusic keeps its value after resuming,
			// so ResumeMusic can restart it again.
			pausedTime = playing[currentMusic].source.time;
			pausedMusic = currentMusic;
		} else {
			pausedTime = 0;
		}
		StopMusic(fade);		
	}

	/// <summary>
	/// Resumes the music.
	/// </summary>
	/// <param name="fade">Fade in when resuming playback.</param>
	public static void ResumeMusic(float fade = 0) {		
		if (pausedMusic == string.Empty) { return; }
		PlayMusic(pausedMusic, fade, true, pausedTime);
	}
			
	/// <summary>
	/// Fade in/out the loop currently playing
	/// </summary>
	/// <param name="name">Sound name.</param>
	/// <param name="target">Target volume</param>
	/// <param name="speed">Fade in/out speed</param>
	/// <param name="looping">If sound loops after finished playing</param>
	/// <param name="startPosition">Start point at which to play the sound, would come from pause</param>
	public static void FadeLoop( string name, float target = 1, float speed = 0.05f, bool looping = true, float startPosition = 0) {
		

		
		// A zero speed would never reach its target, so it does nothing.
		if (speed == 0) { return; }
		if (clipLookup.ContainsKey (name)) {
			
			if (playing.ContainsKey(name)) {
				SfxLoop p = playing[name];			
				
				//Don't fade in a loop that's already there, or out one that's not
				float volume = p.source.volume;
				// Volumes are compared after scaling by masterVolume, because the source holds the
				// scaled value.
				if (volume == (target*masterVolume) || (target == p.volume && fadingSounds.ContainsKey(name))) {
					return;
				}
			
				// A negative speed makes the coroutine count the volume down toward the target.
				if (volume > target*masterVolume) {
					speed *= -1;
															
					if (target == 0 ) {
						//Also do a quick check for mute
						if (musicMethod) {
							if (muteMusic) {											
								StopLoop (name);
								return;
							}
						} else if (muteSfx) {							
							StopLoop (name);
							return;
						}
																														
					}
				}

															
			} else {
				//Don't fade in a loop that's not already there
				if (target == 0) { return; }
				
				PlayLoop(name, 0, 1, looping, startPosition);
				// With no free channel PlayLoop dropped the request, so there is nothing to fade.
				if (!playing.ContainsKey(name)) { return; }
			}	
			// The stored volume is the unscaled target, later used to restore the level after
			// unmuting.
			playing[name].volume = target;	
			//No need to fade in if muted
			if (musicMethod) {
				if (muteMusic) { return; }
			} else if (muteSfx) { 				
				return; 				
			}

			// Only one fade per sound runs at a time; a new fade replaces the old one.
			if (fadingSounds.ContainsKey(name)) {
				inst.StopCoroutine(fadingSounds[name]);
			}
			fadingSounds[name] = inst.FadeLoopCoroutine(name, speed, target);
 			inst.StartCoroutine(fadingSounds[name]);

		}
	}	

	/// <summary>
	/// The FadeLoop Coroutine.
	/// </summary>
	/// <param name="name">Sound name.</param>
	/// <param name="speed">Speed.</param>
	/// <param name="target">Target volume.</param>
	public IEnumerator FadeLoopCoroutine(string name, float speed, float target) {
		// Steps are applied once per frame, so a speed of 0.05 from 0 to a 0.5 target takes about
		// ten frames.
		target *= masterVolume;
		AudioSource source = playing[name].source;
		//Comparing float may bug if target were 0
		if (speed > 0) {			
			while (source.volume < target) {										
				source.volume += speed;	
				yield return null;
			}
			// The last step can overshoot, so the volume is snapped to the exact target.
			source.volume = target;
			
		} else {												
			
			while (source.volume > target) {			
				source.volume += speed;
				yield return null;
			}
			
			source.volume = target;		
			if (target == 0) {
				// A fade to silence gives the channel back to the free list.
				StopSfxLoop (name);
			}
		}
		fadingSounds.Remove (name);
	}


	public static void PlayLoop(string name, float volume = 1, float pitch = 1, bool looping = true, float startPosition = 0) {
		if (clipLookup.ContainsKey(name)) {
			// A loop already playing under this name, or still fading out, gives its channel back
			// first, so a finishing fade cannot stop the new one.
			StopLoop(name);

			// With all 15 loop channels taken, the request is dropped and only logged.
			if (freeChannels.Count == 0) {
				Debug.Log ("ran out of sound channels for:" + name);
				return;
			}

			AudioClip clip = clipLookup[name];
			SfxLoop p = freeChannels[0];
			freeChannels.RemoveAt (0);
			p.source.clip = clip;
			p.source.volume = volume * masterVolume;
			p.source.pitch = pitch;
			p.source.loop = looping;
			p.volume = volume;

			if (musicMethod) {
				if (!muteMusic) {
					p.source.Play();
					// The start position is set after Play so a resumed song continues from where
					// it was paused.
					p.source.time = startPosition;
				}
			} else if (!muteSfx) {	
				p.source.Play();
			}			
			playing[name] = p;		

		}
	}

	static void StopSfxLoop(string name) {
		SfxLoop p = playing[name];
		playing.Remove(name);
		p.source.Stop();
		freeChannels.Add(p);	
	}
		
	public static void StopLoop(string name) {
		if (playing.ContainsKey(name)) {
			StopSfxLoop(name);
			if (fadingSounds.ContainsKey(name)) {
				inst.StopCoroutine(fadingSounds[name]);
				fadingSounds.Remove(name);
			}
		}		
	}	

	public static void ToggleMusic () {			
		muteMusic = !muteMusic;		

		if (currentMusic != string.Empty) {
			// Assumes the current song holds a channel; if PlayLoop found none free, this lookup
			// throws.
			SfxLoop song = playing[currentMusic];

			if (muteMusic) {											
				if (fadingSounds.ContainsKey(currentMusic)) {
					inst.StopCoroutine(fadingSounds[currentMusic]);
					fadingSounds.Remove(currentMusic);
				}
				song.source.Stop();
			} else {					
				// Restores from the stored unscaled volume so a fade cut off by muting comes back
				// at its target level.
				song.source.volume = song.volume * masterVolume;
				song.source.Play();
			}
		}
		PlayerPrefs.SetInt ("muteMusic", muteMusic ? 1 : 0);
	}

	public static int distMax = 10;
	public static float invDistMax = 1f/distMax;
	public static void ToggleSFX() {
		muteSfx = !muteSfx;
		if (muteSfx) {			
			if (playing.Keys.Count > 0) {
				List<string> keys = new List<string>(playing.Keys);

				//Stop all sound loops, it's not possible to know which is music and which is a loop
				foreach (string key in keys) {				
					if (currentMusic != key) {
						// A loop whose target volume is 0 was fading out, so it is freed instead
						// of paused.
						if (playing[key].volume == 0) {
							StopLoop(key);
						} else {
							if (fadingSounds.ContainsKey(key)) {
								inst.StopCoroutine(fadingSounds[key]);
								fadingSounds.Remove(key);			
							}
							playing[key].source.Stop();
						}
					}
				}
			}

		} else {
			if (playing.Keys.Count > 0) {
				List<string> keys = new List<string>(playing.Keys);
				
				//Play them back again
				foreach (string key in keys) {										
					if (currentMusic != key) {
						SfxLoop sfx = playing[key];
						sfx.source.volume = sfx.volume * masterVolume;					
						sfx.source.Play();
					}				
				}			
			}


		}
		PlayerPrefs.SetInt ("muteSfx", muteSfx ? 1: 0);
	}
}

public class SfxCall {
	public AudioClip clip;
	public float volume;
	public int delay;
	public SfxCall (AudioClip clip, float volume, int delay = 0) {
		this.clip = clip;
		this.volume = volume;
		this.delay = delay;
	}
}

public class SfxLoop {
	public AudioClip clip;
	public AudioSource source;
	public float volume;
	public SfxLoop(AudioSource source, float volume){		
		this.source = source;		
		this.volume = volume;
	}	
}
