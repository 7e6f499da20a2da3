// Stand-in for the Unity engine's UI Image: a sprite (a value only; nothing is drawn).
namespace UnityEngine.UI {
	public class Image : Graphic {
		Sprite spr;

		public Sprite sprite { get { return spr; } set { spr = value; } }
	}
}
