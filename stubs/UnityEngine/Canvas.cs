// Stand-in for the Unity engine's Canvas: the root of a UI tree; its settings are values only.
namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour, IRectComponent {
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
	}
}
