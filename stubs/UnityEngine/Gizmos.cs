// Stand-in for the Unity engine's Gizmos (editor drawing): a colour value and a no-op drawing call.
namespace UnityEngine {
	public static class Gizmos {
		public static Color color { get; set; } = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
