using UnityEngine;

/// <summary>
/// Turns a mouse (or touch) drag into a direction. Read runs once a frame; swipe holds the
/// direction on the frame a drag first goes further than Player.SWIPE_TOLERANCE, and NONE on every
/// other frame. One press gives at most one swipe.
/// </summary>
public class SwipePlate : MonoBehaviour {
	public static SwipePlate inst;
	public static Tile.Dir swipe = Tile.Dir.NONE;

	Vector3 pressPos;
	bool tracking;

	void Awake() {
		inst = this;
		swipe = Tile.Dir.NONE;
	}

	public void Read() {
		swipe = Tile.Dir.NONE;

		if(Input.GetMouseButtonDown(0)) {
			pressPos = Input.mousePosition;
			tracking = true;
		}

		if(tracking && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))) {
			Vector3 d = Input.mousePosition - pressPos;
			if(new Vector2(d.x, d.y).magnitude > Player.SWIPE_TOLERANCE) {
				// The longer axis wins; screen y grows upward, so a drag up is UP.
				if(Mathf.Abs(d.x) > Mathf.Abs(d.y)) {
					swipe = d.x > 0 ? Tile.Dir.RIGHT : Tile.Dir.LEFT;
				} else {
					swipe = d.y > 0 ? Tile.Dir.UP : Tile.Dir.DOWN;
				}
				tracking = false;
			}
		}

		if(!Input.GetMouseButton(0)) {
			tracking = false;
		}
	}
}
