// Stand-in for the Unity engine's UI Selectable: interactable state, target graphic and sprite swap
// sprites (SpriteState), held as values.
using System;

namespace UnityEngine.UI {
	[Serializable]
	public struct SpriteState {
		public Sprite highlightedSprite { get; set; }
	}

	public class Selectable : MonoBehaviour, IRectComponent {
		bool canInteract = true;
		Graphic target;
		SpriteState states;

		public bool interactable { get { return canInteract; } set { canInteract = value; } }
		public Graphic targetGraphic { get { return target; } set { target = value; } }
		public SpriteState spriteState { get { return states; } set { states = value; } }

		// Like Unity, the target graphic when it is an Image; else the Image on the same object.
		public Image image {
			get { return target as Image ?? GetComponent<Image>(); }
			set { target = value; }
		}

	}
}
