// Stand-in for the Unity engine's Cursor: whether the mouse cursor is shown (a value only).
namespace UnityEngine {
	public static class Cursor {
		public static bool visible { get; set; } = true;
	}
}
