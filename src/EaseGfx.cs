using UnityEngine;

/// <summary>
/// Moves a GameObject's localPosition from start to dest over a number of frames along an Easing
/// curve, one step each Main; it ends inactive at dest. It holds no renderer, so Kill never
/// recycles the moved object.
/// </summary>
public class EaseGfx : Gfx {

	public delegate double Ease(double t, double b, double c, double d);

	public enum Transit { POSITION };

	public GameObject obj;
	public Vector3 start;
	public Vector3 dest;
	public Ease ease;
	public Transit transit;
	public int frames;
	public int count;

	/// <summary>
	/// Starts from the object's current localPosition.
	/// </summary>
	public EaseGfx(GameObject obj, Vector3 dest, Ease ease, int frames, Transit transit)
		: this(obj, obj.transform.localPosition, dest, ease, frames, transit) {
	}

	public EaseGfx(GameObject obj, Vector3 start, Vector3 dest, Ease ease, int frames, Transit transit) : base(null) {
		this.obj = obj;
		this.start = start;
		this.dest = dest;
		this.ease = ease;
		this.frames = frames;
		this.transit = transit;
		holder = obj.transform;
		killMethod = KillMethod.NONE;
		count = 0;
		active = true;

		// No frames to ease over (e.g. a swap from standing on the floor): done at once.
		if(frames <= 0) {
			Apply(dest);
			active = false;
		}
	}

	public override void Main() {
		if(!active) {
			return;
		}
		count++;
		if(count >= frames) {
			Apply(dest);
			active = false;
			return;
		}
		Apply(new Vector3(
			(float)ease(count, start.x, dest.x - start.x, frames),
			(float)ease(count, start.y, dest.y - start.y, frames),
			(float)ease(count, start.z, dest.z - start.z, frames)));
	}

	void Apply(Vector3 v) {
		switch(transit) {
			case Transit.POSITION:
				holder.localPosition = v;
				break;
		}
	}
}
