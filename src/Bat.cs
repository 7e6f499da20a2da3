/*
 * Path-following enemy that the player kills by stomping. Its collider is registered so contacts
 * reach Hit, which either kills the bat and bounces the player or hurts the player. Death hides it
 * and marks its chunk slot dead, and Reset clears that mark so the bat comes back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bat : PathActor {
	public Bat(string id, Pos p, Chunk chunk) : base (id, p, chunk) {	
		SetWorldById ();

		collider = gameObject.GetComponent<BoxCollider2D> ();
		map.colliderTileLookup [collider] = this;
		map.AddCollisionEnter (collider, Hit);

		anim = map.AddAnim (renderer, Lib.inst.batScenes, "idle" + world + DIR_TO_STRING [facing], false, 0, false);
		prop |= Prop.STOMP_DEATH;
		CheckDeadHide ();
	}	

	public override void Main () {
		Dir old = facing;
		base.Main ();
		// The idle scene name includes the world and direction, so it is swapped only when the
		// base Main turned the bat.
		if (facing != old) {
			anim.SetScene ("idle" + world + DIR_TO_STRING[facing], false);
		}
	}

	//hit player
	public void Hit(Collision2D c) {	
		//check for swap on any state
		//if the player is on the same world, and above, or if there's a swap going to his world
		if (gc.player.state == Player.State.SWAP || (gc.player.world == World.A && gc.player.transform.localPosition.y > transform.localPosition.y - 4) ||
			(gc.player.world == World.B && gc.player.transform.localPosition.y < transform.localPosition.y + 4)) {	
			SoundManager.QueueSound("stomp-enemy");
			Death();				
			gc.player.Jump (gc.player.stats.jumpSpeed, false, true);			
		} else {
			Debug.Log (gc.player.state);
			gc.player.Hit (this, false);
		}
	}

	public override void Death() {
		chunk.SetDead (chunkPos);
		// The death effect plays on a short-lived anim that reuses the bat's scenes, because the
		// bat's own renderer is hidden next.
		map.TempAnim (transform.localPosition, "die", anim.scenes, "die" + world + DIR_TO_STRING[facing], 0, 0, "deathFx");
		anim.SetScene ("hide", false);
		gameObject.SetActive (false);
		gc.AchievementKill(this);
	}

	public override void Reset () {
		Vector3 oldPos = transform.localPosition;	
		base.Reset ();
		if (oldPos != transform.localPosition || !Alive()) {
			anim.DelayScene (6, "idle" + world + DIR_TO_STRING [facing], false);				
		}
		if (chunk.deadMap.ContainsKey(chunkPos)) {
			chunk.deadMap.Remove(chunkPos);
		}
	}
	
	public override void Kill (bool pool = true) {		
		anim.active = false;		
		// Passes false whatever the caller asked, so the bat is never pooled.
		base.Kill(false);
	}

}
