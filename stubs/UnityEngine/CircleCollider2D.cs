// Stand-in for the Unity engine's CircleCollider2D: treated as the axis-aligned box around the circle.
using System;

namespace UnityEngine {
	public class CircleCollider2D : Collider2D {
		float r = 0.5f;

		public float radius { get { return r; } set { r = value; Transform.changes++; } }

		internal override Vector2 Half(Vector3 s) {
			float e = Math.Abs(r) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return new Vector2(e, e);
		}
	}
}
