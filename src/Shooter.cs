using UnityEngine;

/// <summary>
/// A turret that turns to face the runner and fires a Bullet every SHOOT_DELAY frames while it is
/// on screen. It stomps, dies and comes back like a bat that stays in place.
/// </summary>
public class Shooter : Bat {
	public Vector3 rayOffset;
	public int shootCount;

	public const int SHOOT_DELAY = 60;

	public Shooter(string id, Pos p, Chunk chunk) : base(id, p, chunk) {
		anim.scenes = Lib.inst.shooterScenes;
		anim.SetScene("idle" + world + DIR_TO_STRING[facing], false);
		shootCount = SHOOT_DELAY;
		// World B's floor line is painted one tile above world A's, so its runner hangs one tile
		// higher than the cell the shooter stands in: its bullets fly that much higher.
		rayOffset = new Vector3(0, world == World.B ? Map.SCALE : 0);
	}

	public override void Main() {
		if (!gameObject.activeSelf || !gc.player.active) {
			return;
		}
		Dir toward = gc.player.transform.localPosition.x < transform.localPosition.x ? Dir.LEFT : Dir.RIGHT;
		if (toward != facing) {
			facing = toward;
			anim.SetScene("idle" + world + DIR_TO_STRING[facing], false);
		}
		shootCount--;
		if (shootCount <= 0 && gc.OnScreen(transform.position)) {
			shootCount = SHOOT_DELAY;
			new Bullet(chunk).Assign(this, world, facing);
			anim.SetScene("shoot" + world + DIR_TO_STRING[facing]);
		}
	}
}
