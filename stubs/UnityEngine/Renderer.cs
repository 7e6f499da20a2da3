// Stand-in for the Unity engine's Renderer: drawing settings held as values; nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		bool on = true;
		string layerName = "Default";
		int order;
		Material mat;

		public bool enabled { get { return on; } set { on = value; } }
		public string sortingLayerName { get { return layerName; } set { layerName = value; } }
		public int sortingOrder { get { return order; } set { order = value; } }
		public Material material { get { return mat; } set { mat = value; } }
		public Material sharedMaterial { get { return mat; } set { mat = value; } }

		public virtual Bounds bounds { get { return new Bounds(go.tr.position, Vector3.zero); } }
	}
}
