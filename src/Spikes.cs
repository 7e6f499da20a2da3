/*
 * Defines two hazard tiles, each marked KILL_RUNNER, that report any entering collider as a hit on
 * the player. Spike uses the collider already on its game object. Spikes adds a floor, a raised
 * spike sprite with a small trigger sensor on the detector layer, and an idle animation synced to
 * the global frame count. The SpikesLeft and SpikesRight variants also get a side sprite one
 * Map.SCALE away. Spikes.Kill unregisters the sensor and stops every animation before the base
 * teardown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Spike : Tile
{
	public Spike(string id, Pos p, Chunk chunk)
		: base(id, p, "entity", chunk)
	{
		// Collider
		collider = gameObject.GetComponent<Collider2D>();
		map.colliderTileLookup[collider] = this;
		// Hit ignores which collider entered, so any contact counts against the player.
		map.AddColliderEnter(collider, Hit);

		// Should count as hazard
		prop |= Prop.KILL_RUNNER;
	}

	public void Hit(Collider2D c)
	{
		gc.player.Hit(this, false);
	}

	public override void Kill(bool pool = true)
	{
		// Passes false to base.Kill whatever pool is.
		base.Kill(false);
	}
}

public class Spikes : Tile
{
	public BoxCollider2D sensor;
	public GameObject sensorHolder;

	public Anim leftAnim;
	public Anim rightAnim;

	public Spikes(string id, Pos p, Chunk chunk) : base(id, p, "entity", chunk)
	{
		AddFloor();

		// Add main object
		if (renderers == null) renderers = new List<SpriteRenderer>();
		SpriteRenderer spikeRenderer = Recycler.Get(new Vector3(0, 8), Lib.inst.spikes[0], "groundSpikes", Parent: transform);
		renderers.Add(spikeRenderer);
		// The spike sprite's own object holds the sensor and is moved to the detector layer.
		sensorHolder = spikeRenderer.gameObject;

		// Add sensor holder
		spikeRenderer.gameObject.layer = detectorIndex;
		// An 8 by 4 trigger parented to the spike sprite, so it moves with the sprite's 8-unit
		// raise.
		sensor = Recycler.Get(Vector3.zero, new Vector2(8, 4), Name: "spikesSensor", Parent: spikeRenderer.gameObject.transform, Layer: detectorIndex);
		sensor.isTrigger = true;
		map.colliderTileLookup[sensor] = this;
		map.AddColliderEnter(sensor, Hit);

		// Should (Lazy) kill the player
		prop |= Prop.KILL_RUNNER;

		// Add animatio
		anim = map.AddAnim(spikeRenderer, Lib.inst.spikesScenes, "idle");
		// Starting every spike at gc.frameCount keeps them all in phase.
		anim.SetFrame(gc.frameCount);

		// Accomodate for sideward moving spikes
		if (name == "SpikesLeft") // SPIKES LEFT
		{
			spikeRenderer = Recycler.Get(new Vector3(-Map.SCALE, 8), Lib.inst.spikesLeft[0], "groundSpikes", "spikesLeft", transform);
			leftAnim = map.AddAnim(spikeRenderer, Lib.inst.spikesScenes, "left");
			renderers.Add(spikeRenderer);
			leftAnim.SetFrame(gc.frameCount);
		}
		else if (name == "SpikesRight") // SPIKES RIGHT
		{
			// The right variant sits one Map.SCALE to the right and plays the "right" scene.
			spikeRenderer = Recycler.Get(new Vector3(Map.SCALE, 8), Lib.inst.spikesLeft[0], "groundSpikes", "spikesRight", transform);
			rightAnim = map.AddAnim(spikeRenderer, Lib.inst.spikesScenes, "right");
			renderers.Add(spikeRenderer);
			rightAnim.SetFrame(gc.frameCount);
		}
	}

	public void Hit(Collider2D c)
	{
		gc.player.Hit(this, false);
	}

	public override void Kill(bool pool = true)
	{
		map.RemoveColliderEnter(sensor);
		anim.active = false;
		if (leftAnim != null) leftAnim.active = false;
		if (rightAnim != null) rightAnim.active = false;
		// The sensor is destroyed rather than returned to the recycler.
		UnityEngine.Object.Destroy(sensor);
		base.Kill(pool);
	}
}
