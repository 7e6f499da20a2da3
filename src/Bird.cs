/*
 * Decorative bird that rests until the player comes near in its world, then flies off along a
 * random straight line and removes itself once off screen. Its resting state also decides whether
 * chunk garbage collection may take it.
 */
using UnityEngine;

public class Bird : Actor {

	public bool resting;	
	public AnimMove animMove;
	public const float DIST = 40f;
	public Bird(string id, Pos p, Chunk chunk) : base (id, p, chunk) {
		// The id has already set the world (Tile.SetWorldById), so a B bird gets the "backB" key.
		layerKey = "back" + world;		
		switch (this.id) {
			case "BirdA" : 
				anim = map.AddAnim (renderer, Lib.inst.birdScenes, "idleA", false, 0, true);
				break;
			case "BirdB" : 
				anim = map.AddAnim (renderer, Lib.inst.birdScenes, "idleB", false, 0, true);
				world = World.B;
				break;
		}
		resting = true;
		map.actors.Add (this);	
	}

	public override void Main() {		
		Vector3 pos = transform.localPosition;
		if (resting) {
			// Also triggers while the player is mid-swap in the UP state heading into this bird's
			// world.
			if (gc.player.world == world || (gc.player.state == Player.State.SWAP && 
				gc.player.swapState == Player.SwapState.UP && gc.player.swapTo == world)) {
				Vector3 playa = gc.player.transform.localPosition;
				if (Mathf.Abs (pos.x - playa.x) < DIST && Mathf.Abs (pos.y - playa.y) < DIST) {
					resting = false;
					Vector3 v = new Vector3 (-(1 + Rng.GetInt1 (4)), 1 + Rng.GetInt1 (4));					
					Trans trans = flippedX ? Lib.flipHoriz : null;
					if (flippedX) {
						// The base velocity leads up and left; flipped birds go right instead, and
						// world B birds go down.
						v.x *= -1;
					}
					if (world == World.B) {
						v.y *= -1;
					}			
					anim.SetScene ("fly" + world, false, string.Empty, trans);
					animMove = new AnimMove (renderer, v);
					map.anims.Add (animMove);
					// Map-wide throttle: at least 40 frames plus a random extra must pass since
					// any bird's last flap sound.
					if (gc.frameCount - map.birdSfxTriggerCount > 40 + Rng.GetInt (30)) {
						SoundManager.QueueSound ("flap");
						map.birdSfxTriggerCount = gc.frameCount;
					}
				}
			}		
		} else if (!gc.OnScreen(pos.x, pos.y, 20f)) {
			Kill (true);				
		}				
	}

	public override void GarbageCollect(bool pool = true) {
		// A flying bird is skipped here and leaves only through Kill once off screen.
		if (resting) {
			base.GarbageCollect (pool);
		}
	}

	public override void Kill (bool pool = true) {
		if (animMove != null) {			
			animMove.active = false;
		}
		base.Kill(false);
	}

}
