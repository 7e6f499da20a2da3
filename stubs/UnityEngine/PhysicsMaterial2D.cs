// Stand-in for the Unity engine's PhysicsMaterial2D: friction and bounciness values (not simulated).
namespace UnityEngine {
	public class PhysicsMaterial2D : Object {
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }

		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
	}
}
