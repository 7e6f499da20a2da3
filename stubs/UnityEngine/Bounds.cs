// Stand-in for the Unity engine's Bounds: an axis-aligned box from a centre and a size.
namespace UnityEngine {
	public struct Bounds {
		public Vector3 center;
		Vector3 ext;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; ext = size * 0.5f; }

		public Vector3 size { get { return ext * 2f; } set { ext = value * 0.5f; } }
		public Vector3 min { get { return center - ext; } }
		public Vector3 max { get { return center + ext; } }

		public override string ToString() { return "Center: " + center + ", Extents: " + ext; }
	}
}
