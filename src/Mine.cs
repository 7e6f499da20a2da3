/*
 * A hazard tile that calls gc.player.Hit whenever anything enters its trigger collider. The id
 * sets the sensor radius and scene set: MineSmall gets 6, any other id gets 12. Its animation
 * starts at the shared gc.frameCount.
 */
using UnityEngine;

public class Mine : Tile {

	public Trans trans;

	public Mine(string id, Pos p, Chunk chunk) : base(id,p,"entity", chunk) {
		SetWorldById();
		// The radius of 1 is replaced in the switch below.
		CircleCollider2D collider = Recycler.Get<CircleCollider2D>(Vector3.zero, 1f, Vector2.zero, null, gameObject.transform, detectorIndex);
		this.collider = collider;
		collider.isTrigger = true;
		map.AddColliderEnter(this.collider, Hit);

		string sceneSet = "idle";
		trans = null;
		switch(id) {
			case "MineSmall":
				// Small mines have a smaller sensor and their own scenes, picked by world like the others.
				collider.radius = 6f;
				sceneSet = "small" + world;
				break;
			default:
				sceneSet = "idle" + world;
				collider.radius = 12f;
				break;
		}
		
		anim = map.AddAnim(renderer, Lib.inst.mineScenes, sceneSet, false, 0, true);
		anim.SetScene(sceneSet,trans:trans);
		anim.SetFrame(gc.frameCount);
	}

	public void Hit(Collider2D c) {
		gc.player.Hit(this);
	}

	public override void Kill(bool pool = true) {
		anim.active = false;
		base.Kill(pool);
	}

}
