// Stand-in for the Unity engine's SpriteRenderer: sprite, colour and flips held as values; bounds are
// the sprite's bounds placed at the transform and scaled by its lossy scale.
using System;

namespace UnityEngine {
	public class SpriteRenderer : Renderer {
		Sprite spr;
		Color col = Color.white;
		bool fx, fy;

		public Sprite sprite { get { return spr; } set { spr = value; } }
		public Color color { get { return col; } set { col = value; } }
		public bool flipX { get { return fx; } set { fx = value; } }
		public bool flipY { get { return fy; } set { fy = value; } }

		public override Bounds bounds {
			get {
				if (spr == null) return base.bounds;
				Bounds b = spr.bounds;
				Transform t = go.tr;
				Vector3 s = t.lossyScale;
				Vector3 c = t.position + t.rotation * Vector3.Scale(b.center, s);
				Vector3 size = new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z));
				Vector3 rx = t.rotation * Vector3.right;
				if (Math.Abs(rx.y) > Math.Abs(rx.x)) size = new Vector3(size.y, size.x, size.z);
				return new Bounds(c, size);
			}
		}
	}
}
