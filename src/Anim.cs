using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the scenes of one table on a renderer, one frame each Main. A scene that loops wraps
/// around; one that does not goes on to its follow-on scene, or else stays on its last frame with
/// frame at frames.Length, which callers read as the end.
/// </summary>
public class Anim {
	public static GameController gc;

	public SpriteRenderer renderer;
	public Dictionary<string, AnimScene> scenes;
	public AnimScene scene;
	public string name;
	public float frame;
	public bool active;
	public bool destroyOnFinish;
	public int sceneDelay;
	public bool noDefaultTrans;

	protected string next;
	protected Trans trans;
	protected bool shown;
	protected string delayedScene;
	protected bool delayedPush;

	public Anim(SpriteRenderer renderer, Dictionary<string, AnimScene> scenes, string sceneSet = "idle", bool noDefaultTrans = false) {
		this.renderer = renderer;
		this.scenes = scenes;
		this.noDefaultTrans = noDefaultTrans;
		active = true;
		if (scenes != null) {
			SetScene(sceneSet);
		}
	}

	public virtual void Main() {
		// A delayed anim keeps its renderer as it is until the delay runs out.
		if (sceneDelay > 0) {
			sceneDelay--;
			if (sceneDelay > 0) {
				return;
			}
			if (delayedScene != null) {
				string delayed = delayedScene;
				delayedScene = null;
				SetScene(delayed, delayedPush);
				if (delayedPush) {
					return;
				}
			}
		}
		if (scene == null) {
			return;
		}
		// A scene set without push shows its first frame here instead of skipping it.
		if (!shown) {
			Show();
			return;
		}
		frame++;
		if (frame >= scene.frames.Length) {
			if (scene.loop && scene.frames.Length > 0) {
				frame %= scene.frames.Length;
			} else if (!string.IsNullOrEmpty(next)) {
				SetScene(next);
				return;
			} else {
				frame = scene.frames.Length;
				if (destroyOnFinish) {
					active = false;
					Recycler.Put(renderer);
					return;
				}
			}
		}
		Show();
	}

	/// <summary>
	/// Starts a scene of the table from its first frame; push shows that frame at once. next
	/// replaces the scene's own follow-on and trans its frames' rotation for this play.
	/// </summary>
	public void SetScene(string name, bool push = true, string next = "", Trans trans = null) {
		AnimScene s = null;
		if (scenes == null || !scenes.TryGetValue(name, out s)) {
			Debug.Log("missing anim scene: " + name);
			return;
		}
		this.name = name;
		scene = s;
		frame = 0;
		this.next = string.IsNullOrEmpty(next) ? s.next : next;
		this.trans = trans;
		shown = false;
		if (push) {
			Show();
		}
	}

	/// <summary>
	/// Jumps to frame n, wrapped into a looping scene and held at the end of one that does not
	/// loop; the next Main shows it.
	/// </summary>
	public void SetFrame(float n) {
		if (scene == null || scene.frames.Length == 0) {
			return;
		}
		frame = scene.loop ? n % scene.frames.Length : Mathf.Min(n, scene.frames.Length);
		shown = false;
	}

	/// <summary>
	/// Shows the blank sprite for delay frames, then starts the scene.
	/// </summary>
	public void DelayScene(int delay, string name, bool push = true) {
		sceneDelay = delay;
		delayedScene = name;
		delayedPush = push;
		renderer.sprite = Lib.inst.blank;
	}

	protected void Show() {
		shown = true;
		int n = (int)frame;
		renderer.sprite = scene.GetFrame(n);
		Trans t = trans != null ? trans : scene.TransAt(n);
		if (t != null) {
			t.Apply(renderer.transform);
		} else if (!noDefaultTrans) {
			renderer.transform.localRotation = Quaternion.identity;
		}
	}
}
