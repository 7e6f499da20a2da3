// Stand-in for the Unity engine's Canvas: the root of a UI tree; adding one gives its object a
// RectTransform. Its settings are values only.
namespace UnityEngine {
	public class Canvas : Behaviour, IRectComponent {
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}
}
