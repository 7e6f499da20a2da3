using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows value as a row of UI Image digits centred at offset. Each SpriteList is a font of the ten
/// digit sprites (index = digit), drawn as one layer, later layers on top.
/// </summary>
public class ScoreUI : MonoBehaviour {
	public Vector3 offset;
	public SpriteList[] spriteLists;

	public const int TRACKING = 1;

	int _value;
	List<Image> digits = new List<Image>();

	public int value {
		get { return _value; }
		set {
			_value = value;
			UpdateDigits();
		}
	}

	/// <summary>
	/// Lays the digits out again from value, offset and spriteLists. Images are reused; spare ones
	/// are hidden.
	/// </summary>
	public void UpdateDigits() {
		string str = "" + _value;
		int layers = spriteLists == null ? 0 : spriteLists.Length;
		int n = 0;

		for (int l = 0; l < layers; l++) {
			Sprite[] font = spriteLists[l].list;

			// Width is the digits' widths plus tracking between neighbours; x starts at the left
			// edge so the row is centred on offset.
			float width = TRACKING * (str.Length - 1);
			for (int i = 0; i < str.Length; i++) width += font[str[i] - '0'].rect.width;
			float x = offset.x - width * 0.5f;

			for (int i = 0; i < str.Length; i++) {
				Sprite s = font[str[i] - '0'];
				if (n == digits.Count) {
					GameObject go = new GameObject("digit");
					go.transform.SetParent(transform, false);
					digits.Add(go.AddComponent<Image>());
				}
				Image img = digits[n++];
				img.sprite = s;
				img.enabled = true;
				img.rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
				// Images are placed by their centre.
				img.transform.localPosition = new Vector3(x + s.rect.width * 0.5f, offset.y, offset.z);
				x += s.rect.width + TRACKING;
			}
		}

		for (; n < digits.Count; n++) digits[n].enabled = false;
	}
}
