using UnityEngine;

/// <summary>
/// A list of sprites that the inspector can show inside an array, such as a font of the ten digit
/// sprites, where the index is the digit.
/// </summary>
[System.Serializable]
public class SpriteList {
	public Sprite[] list;
}
