// Stand-in for the Unity engine's RectTransform: a Transform with the UI size, anchors and pivot values.
// anchoredPosition is the local position's x and y; rect is sized by sizeDelta around the pivot.
namespace UnityEngine {
	public sealed class RectTransform : Transform {
		Vector2 size = new Vector2(100, 100);
		Vector2 aMin = new Vector2(0.5f, 0.5f);
		Vector2 aMax = new Vector2(0.5f, 0.5f);
		Vector2 piv = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get { return size; } set { size = value; } }
		public Vector2 pivot { get { return piv; } set { piv = value; } }
		public Vector2 anchoredPosition {
			get { return new Vector2(lp.x, lp.y); }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}
		public Rect rect { get { return new Rect(-piv.x * size.x, -piv.y * size.y, size.x, size.y); } }
	}
}
