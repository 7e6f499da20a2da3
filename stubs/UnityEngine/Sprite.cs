// Stand-in for the Unity engine's Sprite: a rectangle of a texture with a pivot and a pixels-per-unit
// scale; bounds are the rect size divided by pixelsPerUnit, centred from the pivot.
namespace UnityEngine {
	public sealed class Sprite : Object {
		Texture2D tex;
		Rect r;
		Vector2 normPivot;
		float ppu;

		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) {
			return new Sprite { tex = texture, r = rect, normPivot = pivot, ppu = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}

		public Texture2D texture { get { return tex; } }
		public Rect rect { get { return r; } }
		public float pixelsPerUnit { get { return ppu; } }
		public Vector2 pivot { get { return new Vector2(normPivot.x * r.width, normPivot.y * r.height); } }
		public Bounds bounds {
			get {
				Vector3 size = new Vector3(r.width / ppu, r.height / ppu, 0.2f);
				return new Bounds(new Vector3((0.5f - normPivot.x) * size.x, (0.5f - normPivot.y) * size.y, 0f), size);
			}
		}
	}
}
