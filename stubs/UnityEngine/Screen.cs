// Stand-in for the Unity engine's Screen: the screen size the host sets (1136 x 640 by default).
namespace UnityEngine {
	public static class Screen {
		internal static int w = 1136, h = 640;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
	}
}
