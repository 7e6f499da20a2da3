// Stand-in for the Unity engine's BoxCollider2D: a box collider of the given size.
using System;

namespace UnityEngine {
	public class BoxCollider2D : Collider2D {
		Vector2 boxSize = Vector2.one;

		public Vector2 size { get { return boxSize; } set { boxSize = value; Transform.changes++; } }

		internal override Vector2 Half(Vector3 s) { return new Vector2(Math.Abs(boxSize.x * s.x) * 0.5f, Math.Abs(boxSize.y * s.y) * 0.5f); }
	}
}
