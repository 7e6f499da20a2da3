using UnityEngine;

/// <summary>
/// A rotation that an animation frame applies to its renderer's transform.
/// </summary>
public class Trans {
	public Quaternion localRotation = Quaternion.identity;

	public void Apply(Transform t) {
		t.localRotation = localRotation;
	}
}
