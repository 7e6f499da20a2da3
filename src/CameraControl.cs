using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Follows a target with the main camera: real eases toward target by currentInterpolation on each
/// axis, stays inside the map's width, and gets any shake added on top.
/// </summary>
public class CameraControl {

	// view size in world units, set by Init from the screen
	public static Vector2 SIZE;
	public static float WIDTH;
	public static float HALF_WIDTH;
	public static float HALF_HEIGHT;

	// share of the remaining distance covered each frame, per axis
	public static Vector2 DEFAULT_INTERPOLATION = new Vector2(.5f, .2f);
	public static Vector2 TELEPORT_INTERPOLATION = new Vector2(.25f, .25f);
	public static Vector2 REVIVE_INTERPOLATION = new Vector2(.05f, .05f);

	public enum Edge { T, B };

	public Camera cam;
	public Vector3 target;
	public Vector3 real;
	public Vector2 currentInterpolation;
	public float pushY;

	int shakeX;
	int shakeY;
	int shakeSign = 1;

	/// <summary>
	/// The short side of the screen shows the short side of GameController.DEFAULT_SIZE (160
	/// units); the long side follows the screen's aspect.
	/// </summary>
	public static void Init() {
		float shortSide = Mathf.Min(GameController.DEFAULT_SIZE.x, GameController.DEFAULT_SIZE.y);
		float w = Screen.width;
		float h = Screen.height;

		if(w <= 0 || h <= 0) {
			SIZE = GameController.DEFAULT_SIZE;
		} else if(w < h) {
			SIZE = new Vector2(shortSide, shortSide * h / w);
		} else {
			SIZE = new Vector2(shortSide * w / h, shortSide);
		}

		WIDTH = SIZE.x;
		HALF_WIDTH = SIZE.x * 0.5f;
		HALF_HEIGHT = SIZE.y * 0.5f;
	}

	/// <summary>
	/// Copies of image side by side along the top or bottom edge of the view, under a new anchor
	/// that sits where image's parent is; one copy more than the view needs, so a scroll that wraps
	/// by one image width shows no gap. The image itself is left as it is.
	/// </summary>
	public static GameObject TileImageAlongEdge(Image image, Edge edge) {
		GameObject anchor = new GameObject("edge" + edge);
		anchor.transform.SetParent(image.transform.parent, false);
		anchor.transform.localPosition = Vector3.zero;

		Vector2 size = image.rectTransform.sizeDelta;
		float y = edge == Edge.T ? HALF_HEIGHT - size.y * 0.5f : -HALF_HEIGHT + size.y * 0.5f;
		int n = size.x > 0 ? Mathf.CeilToInt(WIDTH / size.x) + 1 : 1;

		for(int i = 0; i < n; i++) {
			GameObject copy = Object.Instantiate(image.gameObject);
			copy.name = image.name + i;
			copy.transform.SetParent(anchor.transform, false);
			copy.transform.localPosition = new Vector3(-HALF_WIDTH + size.x * (i + 0.5f), y);
		}

		return anchor;
	}

	/// <summary>
	/// The two flags are taken for the caller's call, which passes false for both; nothing in the
	/// game says what true would change, so they are not used.
	/// </summary>
	public CameraControl(Camera cam, bool flagA, bool flagB) {
		this.cam = cam;
		target = real = cam.transform.position;
		currentInterpolation = DEFAULT_INTERPOLATION;
		pushY = 0;
	}

	public void setTarget(Vector3 v, Vector2 interpolation) {
		target = v;
		currentInterpolation = interpolation;
	}

	/// <summary>
	/// Jumps straight to the target, kept inside the map.
	/// </summary>
	public void SkipPan() {
		real = target;
		real.x = MapConstrainX(real.x);
		Place();
	}

	public void Main() {
		real.x += (target.x - real.x) * currentInterpolation.x;
		real.y += (target.y - real.y) * currentInterpolation.y;
		real.x = MapConstrainX(real.x);
		Place();
	}

	/// <summary>
	/// Shakes by x and y units, alternating sides each frame and one unit less each frame, e.g.
	/// Shake(0, 5) gives 5, -4, 3, -2, 1 on y. A weaker shake does not cut a stronger one short.
	/// </summary>
	public void Shake(int x, int y) {
		shakeX = Mathf.Max(shakeX, Mathf.Abs(x));
		shakeY = Mathf.Max(shakeY, Mathf.Abs(y));
	}

	/// <summary>
	/// Keeps the view inside the map: Map.width tiles of Map.SCALE units, tile x = 0 centred on 0
	/// (moved by Map.physOffset). A map narrower than the view is centred.
	/// </summary>
	public float MapConstrainX(float x) {
		if(Map.width <= 0) {
			return x;
		}
		float left = -Map.SCALE * 0.5f + Map.physOffset.x;
		float right = left + Map.width * Map.SCALE;
		if(right - left <= WIDTH) {
			return (left + right) * 0.5f;
		}
		return Mathf.Clamp(x, left + HALF_WIDTH, right - HALF_WIDTH);
	}

	void Place() {
		Vector3 v = real;
		v.z = cam.transform.position.z;

		if(shakeX > 0 || shakeY > 0) {
			v.x += shakeX * shakeSign;
			v.y += shakeY * shakeSign;
			shakeSign = -shakeSign;
			if(shakeX > 0) shakeX--;
			if(shakeY > 0) shakeY--;
		} else {
			shakeSign = 1;
		}

		cam.transform.position = v;
		cam.orthographicSize = HALF_HEIGHT;
	}
}
