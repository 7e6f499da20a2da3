// Stand-in for the Unity engine's Collision2D and ContactPoint2D: what OnCollisionEnter2D receives.
// collider is the other collider; a contact normal points from the other collider's surface toward
// the receiver (landing on top of something gives (0, 1)).
namespace UnityEngine {
	public struct ContactPoint2D {
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}

	public class Collision2D {
		internal Collider2D other, self;
		internal ContactPoint2D[] points;
		internal Vector2 relVel;

		public Collider2D collider { get { return other; } }
		public Collider2D otherCollider { get { return self; } }
		public Rigidbody2D rigidbody { get { return other != null ? other.attachedRigidbody : null; } }
		public GameObject gameObject { get { return other != null ? other.gameObject : null; } }
		public Transform transform { get { return other != null ? other.transform : null; } }
		public ContactPoint2D[] contacts { get { return points; } }
	}
}
