// Stand-in for the Unity engine's AudioSource: no sound is made. It keeps its settings, advances its
// play time with the frames, and records every Play and PlayOneShot in `played` (and Engine.SoundLog).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct AudioPlay {
		public string clip;
		public float volume;
		public bool oneShot;
		public bool loop;
		public int frame;

		public override string ToString() { return clip + " x" + volume.ToString(System.Globalization.CultureInfo.InvariantCulture) + (oneShot ? "" : loop ? " (loop)" : " (play)"); }
	}

	public class AudioSource : Behaviour {
		AudioClip c;
		float vol = 1f, pit = 1f;
		bool playing, paused;
		double startedAt;
		float startTime;

		public List<AudioPlay> played = new List<AudioPlay>();

		public AudioClip clip { get { return c; } set { c = value; } }
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public float pitch { get { return pit; } set { pit = value; } }
		public bool loop { get; set; }

		/// <summary>
		/// Clips here hold no audio data, so the position comes only from unscaled time since Play
		/// times the absolute pitch. A negative pitch still runs forward here, while Unity plays
		/// the clip backward.
		/// </summary>
		float Elapsed { get { return startTime + (float)((Time.unscaledTimeD - startedAt) * Math.Abs(pit)); } }

		public float time {
			get {
				if (!playing) return startTime;
				if (paused) return startTime;
				float t = Elapsed, len = c != null ? c.length : 0f;
				if (len > 0f) t = loop ? t % len : Math.Min(t, len);
				return t;
			}
			set { startTime = value; startedAt = Time.unscaledTimeD; }
		}

		public bool isPlaying {
			get {
				if (!playing || paused) return false;
				float len = c != null ? c.length : 0f;
				return loop || len <= 0f || Elapsed < len;
			}
		}

		public void Play() {
			if (c == null) return;
			playing = true;
			paused = false;
			startTime = 0f;
			startedAt = Time.unscaledTimeD;
			Record(c, vol, false);
		}
		public void Stop() { playing = paused = false; startTime = 0f; }
		public void Pause() { if (playing && !paused) { startTime = time; paused = true; } }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Record(clip, volumeScale, true); }

		void Record(AudioClip clip, float volume, bool oneShot) {
			AudioPlay p = new AudioPlay { clip = clip.name, volume = volume, oneShot = oneShot, loop = !oneShot && loop, frame = Time.frameCount };
			played.Add(p);
			if (Engine.SoundLog.Count < 100000) Engine.SoundLog.Add(p);
		}
	}
}
