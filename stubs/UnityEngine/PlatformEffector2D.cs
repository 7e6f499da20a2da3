// Stand-in for the Unity engine's PlatformEffector2D: makes the colliders on its object that are
// usedByEffector one-way. Such a collider blocks a body collider whose layer is in colliderMask only
// when the body moves against the effector's up (its world rotation applied to Vector3.up) and was
// entirely on the up side before the move. Layers outside the mask collide normally.
namespace UnityEngine {
	public class Effector2D : Behaviour {
		bool useMask = true;
		int mask = -1;

		public bool useColliderMask { get { return useMask; } set { useMask = value; } }
		public int colliderMask { get { return mask; } set { mask = value; } }
	}

	public class PlatformEffector2D : Effector2D {
		float surface = 180f;
		float side;
		bool grouping = true;
		float rotOffset;

		public float surfaceArc { get { return surface; } set { surface = value; } }
		public float sideArc { get { return side; } set { side = value; } }
		public bool useOneWayGrouping { get { return grouping; } set { grouping = value; } }
		public float rotationalOffset { get { return rotOffset; } set { rotOffset = value; } }

		internal Vector2 Up { get { return go.tr.rotation * Quaternion.Euler(0f, 0f, rotOffset) * Vector3.up; } }
	}
}
