// Stand-in for the Unity engine's Rigidbody2D: velocity and gravity scale moved each fixed step by
// the plain physics step (see PhysicsStep); kinematic bodies move by velocity without collisions.
using System;

namespace UnityEngine {
	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

	[Flags]
	public enum RigidbodyConstraints2D {
		None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7
	}

	public class Rigidbody2D : Component {
		Vector2 v;
		float gScale = 1f;
		RigidbodyType2D type;
		RigidbodyConstraints2D freeze;

		public Vector2 velocity { get { return v; } set { v = value; } }
		public float gravityScale { get { return gScale; } set { gScale = value; } }
		public float drag { get; set; }
		public bool simulated { get; set; } = true;
		public RigidbodyType2D bodyType { get { return type; } set { type = value; } }
		public bool isKinematic {
			get { return type == RigidbodyType2D.Kinematic; }
			set { type = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}
		public RigidbodyConstraints2D constraints { get { return freeze; } set { freeze = value; } }

		public Vector2 position {
			get { return go.tr.position; }
			set { Vector3 p = go.tr.position; go.tr.position = new Vector3(value.x, value.y, p.z); }
		}

		internal bool Live { get { return !destroyed && simulated && go.IsLive; } }
	}
}
