/*
 * A collectible gem whose collected state is stored under a key derived from its chunk: in the
 * static tempCollect dictionary while debugging, otherwise in PlayerPrefs. An uncollected gem gets
 * a pooled trigger collider and an idle scene, while a collected one only shows its collected
 * scene. A hit records the collection and hands the collider back to the Recycler.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gem : PathActor {

	string chunkString;

	public static Dictionary<string, bool> tempCollect;

	public Gem(string id, Pos p, Chunk chunk) : base(id,p, chunk) {
		SetWorldById();
		chunkString = ChunkString();
		gameObject.layer = detectorIndex;
		// While debugging, tempCollect must already exist. A missing key there, or a PlayerPrefs
		// value of 0 (also the default), means not yet collected.
		if((gc.debugging && !tempCollect.ContainsKey(chunkString)) || (!gc.debugging && PlayerPrefs.GetInt(chunkString, 0) == 0)) {
			collider = Recycler.Get<CircleCollider2D>(Vector3.zero, 8f, Vector2.zero, null, gameObject.transform, detectorIndex);
			collider.isTrigger = true;
			map.AddColliderEnter(collider, Hit);
			anim = map.AddAnim(renderer, Lib.inst.gemScenes, "idle" + world, false, 0, true);
		} else {
			anim = map.AddAnim(renderer, Lib.inst.gemScenes, "collected" + world, false, 0, true);
		}
	}

	public void Hit(Collider2D c) {
		if(!active) {
			return;
		}
		map.TempAnim(transform.localPosition, "gemCollect", Lib.inst.gemScenes, "collect", 0, 0f, "fx");
		anim.SetScene("collected" + world, push:false);
		// The count is read before the increment, so gems 0, 1, 2, 3 play gem1, gem2, gem3, gem1.
		SoundManager.QueueSound("gem" + (GameController.gems % 3 + 1));
		GameController.gems++;
		if(gc.debugging) {
			tempCollect[chunkString] = true;
		} else {
			PlayerPrefs.SetInt(chunkString, 1);
			chunk.gemsCollected++;
			GameController.TrackGameEvents("Gems");
		}
		// The collider is unhooked from every map lookup before it goes back to the pool, so a
		// reused collider cannot call this Hit.
		map.RemoveColliderEnter(collider);
		if(map.colliderTileLookup.ContainsKey(collider)) {
			map.colliderTileLookup.Remove(collider);
		}
		Recycler.Put(collider);
		collider = null;
	}

	public override void Reset() {
		
	}

	public override void Kill(bool pool = true) {
		anim.active = false;
		base.Kill(pool);
	}

}
