// Stand-in for the Unity engine's UI Graphic: the base of Image and Text. Adding one gives its object
// a RectTransform; colour and raycast settings are values only.
namespace UnityEngine.UI {
	public abstract class Graphic : MonoBehaviour, IRectComponent {
		Color col = Color.white;

		public virtual Color color { get { return col; } set { col = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
