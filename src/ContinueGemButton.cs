/*
 * Moves the button's digit display down while the pointer is over it, and Disable locks the button
 * in a greyed state. Awake reads num.offset, so num must be assigned before the object wakes.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class ContinueGemButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	public bool over = false;
	public bool disabled = false;
	
	public ScoreUI num;
	
	Vector3 numOffset     = Vector3.zero;
	/// <summary>
	/// This starts as a relative shift; Awake turns it into the absolute hover offset.
	/// </summary>
	Vector3 numOffsetRollover = new Vector3(0, -4);
	
	public SpriteList[] disabledFonts;
	
	void Awake() {
		numOffset = num.offset;
		numOffsetRollover = numOffset + numOffsetRollover;
	}
	
	void UpdateOver() {
		// After Disable, hover events change nothing, so the disabled digits keep their offset and
		// fonts.
		if (disabled) return;
		if (over) {
			num.offset = numOffsetRollover;
		} else {
			num.offset = numOffset;
		}
		num.UpdateDigits();
	}
	
	public void OnPointerEnter(PointerEventData data) {
		over = true;
		UpdateOver();
	}
	
	public void OnPointerDown(PointerEventData data) {
		
	}
	
	public void OnPointerExit(PointerEventData data) {
		over = false;
		UpdateOver();
	}
	
	public void OnPointerUp(PointerEventData data) {
		
	}
	
	public void Disable() {
		GetComponent<UnityEngine.UI.Button>().interactable = false;
		disabled = true;
		// The disabled look reuses the hover position together with the disabled digit fonts.
		num.offset = numOffsetRollover;
		num.spriteLists = disabledFonts;
		num.UpdateDigits();
	}
	
}
