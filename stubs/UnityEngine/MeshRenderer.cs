// Stand-in for the Unity engine's MeshRenderer: a renderer holding its material; nothing is drawn.
namespace UnityEngine {
	public class MeshRenderer : Renderer {
	}
}
