// Stand-in for the Unity engine's GL immediate-mode drawing: every call is a no-op.
namespace UnityEngine {
	public static class GL {
		public const int QUADS = 7;
		public const int LINES = 1;

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}
}
