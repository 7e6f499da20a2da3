/*
 * Adds a UI Text child to an element that has a RectTransform, loading the "arial" font from
 * Resources the first time and reusing it after that.
 */
using UnityEngine;

using UnityEngine.UI;

public class CheapoText {
	public static Font font;
	
	public static void AddTo(GameObject parent, string msg) {
		// The created Text is discarded, so this overload suits fixed labels only.
		AddTo(parent, msg, Color.black, 10);
	}
	
	/// <summary>
	/// Places the text at the parent's local origin and gives it the parent's sizeDelta, so it
	/// covers the parent when the parent is centred on its pivot.
	/// </summary>
	public static Text AddTo(GameObject parent, string msg, Color col, int fontSize = 10) {
		RectTransform pRT;
		pRT = parent.GetComponent<RectTransform>();
		// A parent without a RectTransform gets no child and the call returns null after logging,
		// so callers must handle null.
		if (pRT == null) {
			Debug.Log(parent+" is not a UnityEngine.UI object - cannot add CheapoText"); return null;
		}
		if (font == null) font = Resources.Load("arial") as Font;
		
		Text newText;
		
		GameObject textObj = new GameObject("textObj");
		Transform textT = textObj.transform;
		textT.SetParent(parent.transform);
		textT.localPosition = Vector3.zero;
		// Adding a UI Text also gives the new object a RectTransform, and the next lines rely on
		// that when they read it back.
		newText = textObj.AddComponent<Text>();
		RectTransform rT;
		rT = textObj.GetComponent<RectTransform>();
		rT.sizeDelta = pRT.sizeDelta;
		newText.fontSize = fontSize;
		newText.color = col;
		newText.font = font;
		newText.text = msg;
		
		return newText;
	}

	/// <summary>
	/// Works like the overload above, but the caller sets the local position and size instead of
	/// copying the parent's size.
	/// </summary>
	public static Text AddTo(GameObject parent, string msg, Color col, Vector3 pos, Vector2 sizeDelta, int fontSize = 10) {
		RectTransform pRT;
		pRT = parent.GetComponent<RectTransform>();
		if (pRT == null) {
			Debug.Log(parent+" is not a UnityEngine.UI object - cannot add CheapoText"); return null;
		}
		if (font == null) font = Resources.Load("arial") as Font;
	
		Text newText;
		
		GameObject textObj = new GameObject("textObj");
		Transform textT = textObj.transform;
		textT.SetParent(parent.transform);
		textT.localPosition = pos;
		newText = textObj.AddComponent<Text>();
		RectTransform rT;
		rT = textObj.GetComponent<RectTransform>();
		rT.sizeDelta = sizeDelta;
		newText.fontSize = fontSize;
		newText.color = col;
		newText.font = font;
		newText.text = msg;
		
		return newText;
	}	

}
