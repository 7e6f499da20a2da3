using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One named animation: its frames, whether it loops, the Trans some frames apply and the scene
/// that follows a scene that does not loop.
/// </summary>
public class AnimScene {
	public Sprite[] frames;
	public bool loop;
	public Dictionary<int, Trans> trans;
	public string next;

	public AnimScene(List<Sprite> frames, bool loop = true, Dictionary<int, Trans> trans = null, string next = null) {
		this.frames = frames == null ? new Sprite[0] : frames.ToArray();
		this.loop = loop;
		this.trans = trans;
		this.next = next;
	}

	public AnimScene(Sprite frame, bool loop = true, Dictionary<int, Trans> trans = null, string next = null)
		: this(new List<Sprite>() { frame }, loop, trans, next) {
	}

	/// <summary>
	/// Frames past either end show the nearest end frame.
	/// </summary>
	public Sprite GetFrame(int n) {
		if (frames.Length == 0) {
			return null;
		}
		return frames[Mathf.Clamp(n, 0, frames.Length - 1)];
	}

	/// <summary>
	/// The Trans in effect at frame n: the one set at n or at the nearest frame before it.
	/// </summary>
	public Trans TransAt(int n) {
		Trans found = null;
		int at = -1;
		if (trans != null) {
			foreach (KeyValuePair<int, Trans> kv in trans) {
				if (kv.Key <= n && kv.Key > at) {
					at = kv.Key;
					found = kv.Value;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Applies the Trans in effect at frame n to t, or no rotation where the scene sets none.
	/// </summary>
	public void GetTrans(int n, Transform t) {
		Trans found = TransAt(n);
		t.localRotation = found == null ? Quaternion.identity : found.localRotation;
	}
}
