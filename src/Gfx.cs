using UnityEngine;

/// <summary>
/// A frame-stepped effect on a renderer: Main advances it while active, Kill ends it and, as
/// killMethod says, hands the renderer back to the Recycler.
/// </summary>
public class Gfx {

	public enum KillMethod { NONE, RECYCLE };

	public static GameController gc;

	public Transform holder;
	public SpriteRenderer renderer;
	public bool active;
	public KillMethod killMethod = KillMethod.RECYCLE;

	/// <summary>
	/// r may be null for effects that hold no single renderer of their own.
	/// </summary>
	public Gfx(SpriteRenderer r) {
		renderer = r;
		if(r != null) {
			holder = r.transform;
		}
	}

	public virtual void Main() {
		
	}

	public virtual void Kill(bool pool = true) {
		active = false;
		if(killMethod == KillMethod.RECYCLE && renderer != null) {
			Recycler.Put(renderer, holder, pool);
			renderer = null;
		}
	}
}
