/*
 * Bounces the player off the spring on contact. When the player is idle, the boost fires at once.
 * While the player is swapping downward, the collision is stored and BoostBuffer is handed to the
 * player as postSwapAction. BoostBuffer checks the first contact normal against the spring's
 * world: world A springs fire from above, world B springs from below. On a valid hit it jumps the
 * player, shakes the camera, plays the hit animation and sounds, and then clears the buffer.
 */
using UnityEngine;

public class Spring : Tile
{
    public static float BOOST = 225;

    public Collision2D collisionBuffer;
    
    public Spring(string id, Pos p, Chunk chunk)
        : base(id, p, "entity", chunk)
    {
        // Set Pos
        SetWorldById();

        // Collider
        this.collider = Recycler.Get(Vector3.zero, new Vector2(renderer.sprite.bounds.size.x, 20), new Vector2(8, -14), Parent: gameObject.transform, Layer: TILE_LAYER[World.C]);
        // The collider spans the sprite's full width, is 20 high, is offset by (8, -14) and sits
        // on world C's tile layer.
        map.AddCollisionEnter(this.collider, Hit);

		switch (world)
		{
			case World.B:
				// World B springs are shifted down by one Map.SCALE.
				transform.localPosition += new Vector3(0, -Map.SCALE);
				break;
			default:
				break;
		}

        // Animation
        anim = map.AddAnim(renderer, Lib.inst.springScenes, "idle" + world);
    }

    public void Hit(Collision2D c)
    {
        if (gc.player.state == Player.State.IDLE)
        {
            // The collision is kept because BoostBuffer needs its contact normals.
            collisionBuffer = c;
            BoostBuffer();
        } else if (gc.player.state == Player.State.SWAP && gc.player.swapState == Player.SwapState.DOWN)
        {
            collisionBuffer = c;
            gc.player.postSwapAction = BoostBuffer;
        }
    }
    
    public void BoostBuffer()
    {
        if (collisionBuffer.contacts.Length > 0)
        {
            // E.g. a normal with y = 1 boosts in world A, and y = -1 boosts in world B.
            if ((world == Tile.World.A && collisionBuffer.contacts[0].normal.y > 0) || (world == Tile.World.B && collisionBuffer.contacts[0].normal.y < 0))
            {
                gc.camControl.Shake(0, 3);
                // Launch speed is jumpSpeed times springRatio.
                gc.player.Jump(gc.player.stats.jumpSpeed * gc.player.stats.springRatio, false, false);
                anim.SetScene("hit" + world);
                SoundManager.QueueSound("spring", 1f);
                SoundManager.QueueSound("spring-twang", 1f);
            }
        }
        // Cleared whether or not the boost fired, so a stale collision is never reused.
        collisionBuffer = null;
    }

    public override void Kill(bool pool = true)
    {
        anim.active = false;
        base.Kill(pool);
    }
}
