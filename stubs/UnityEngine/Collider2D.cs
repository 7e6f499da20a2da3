// Stand-in for the Unity engine's Collider2D: every collider is an axis-aligned box in world space.
// Centre = transform.position + world rotation * (offset * lossyScale); the half size is swapped
// between x and y when the world rotation turns the shape by 90 or 270 degrees about z.
using System;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		bool trigger;
		Vector2 off;
		bool effector;
		PhysicsMaterial2D material;

		[NonSerialized] int boxStamp = -1;
		[NonSerialized] Vector2 boxCenter, boxHalf;

		public bool isTrigger { get { return trigger; } set { trigger = value; } }
		public Vector2 offset { get { return off; } set { off = value; Transform.changes++; } }
		public bool usedByEffector { get { return effector; } set { effector = value; } }
		public PhysicsMaterial2D sharedMaterial { get { return material; } set { material = value; } }

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = go.tr; t != null; t = t.parentT) {
					Rigidbody2D rb = t.go.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds {
			get {
				Vector2 c, h;
				Box(out c, out h);
				return new Bounds(new Vector3(c.x, c.y, go.tr.position.z), new Vector3(h.x * 2f, h.y * 2f, 0f));
			}
		}

		internal bool Live { get { return !destroyed && enabled && go.IsLive; } }

		internal virtual Vector2 Half(Vector3 scale) { return Vector2.zero; }

		// The collider's box relative to a point (normally its body's position) and its half size.
		// World box, cached until any transform or collider shape changes.
		internal void Box(out Vector2 center, out Vector2 half) {
			if (boxStamp != Transform.changes) {
				Box(Vector3.zero, out boxCenter, out boxHalf);
				boxStamp = Transform.changes;
			}
			center = boxCenter;
			half = boxHalf;
		}
		internal void Box(Vector3 relativeTo, out Vector2 center, out Vector2 half) {
			Transform t = go.tr;
			Quaternion r = t.rotation;
			Vector3 s = t.lossyScale;
			Vector3 c = (t.position - relativeTo) + r * new Vector3(off.x * s.x, off.y * s.y, 0f);
			Vector2 h = Half(s);
			Vector3 rx = r * Vector3.right;
			if (Math.Abs(rx.y) > Math.Abs(rx.x)) h = new Vector2(h.y, h.x);
			center = c;
			half = h;
		}
	}
}
