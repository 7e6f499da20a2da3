using UnityEngine;

/// <summary>
/// Moves its renderer by a fixed velocity each frame; it changes no sprite.
/// </summary>
public class AnimMove : Anim {
	public Vector3 velocity;

	public AnimMove(SpriteRenderer renderer, Vector3 velocity) : base(renderer, null) {
		this.velocity = velocity;
	}

	public override void Main() {
		renderer.transform.localPosition += velocity;
	}
}
