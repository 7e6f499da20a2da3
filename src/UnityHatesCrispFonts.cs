/*
 * Holds a flag and a list of target fonts; Awake does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class UnityHatesCrispFonts : MonoBehaviour {

	[Header("Un-check this to apply changes to targets")]
	public bool allDone = false;
	public List<Font> targets;

	void Awake() {
	}

}
