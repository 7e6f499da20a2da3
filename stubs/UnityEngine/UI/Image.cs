// Stand-in for the Unity engine's UI Image: a sprite and how it is drawn (values only).
namespace UnityEngine.UI {
	public class Image : Graphic {
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		Sprite spr;

		public Sprite sprite { get { return spr; } set { spr = value; } }
		public Sprite overrideSprite { get { return spr; } set { spr = value; } }
		public Type type { get; set; }
		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }

		public override void SetNativeSize() {
			if (spr != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(spr.rect.width, spr.rect.height);
		}
	}
}
