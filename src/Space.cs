/*
 * Builds a floor tile that belongs to its chunk's space group and is switched on or off along with
 * that group. The constructor joins the group, shows the world-specific sprite only when the group
 * is active, creates a floor collider, and reads the chunk's floorLines bit mask to add border
 * line sprites and edge colliders. SetActivated swaps the sprite, enables or disables all of the
 * tile's colliders, and plays a haze animation. When turning on, it also kills monsters
 * overlapping the tile. Reset brings the tile back into step with its group, and Kill leaves the
 * group and recycles the edge colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class Space : Tile
{
	/// <summary>
	/// Colliders added by AddEdgeCollider; SetActivated enables and disables them together with the
	/// main collider.
	/// </summary>
	public List<BoxCollider2D> edges;
    public Chunk.SpaceGroup spaceGroup;
    public bool activated;

    public Space(string id, Pos p, Chunk chunk)
        : base(id, p, "entity", chunk)
    {
        // Grab Edges
        edges = new List<BoxCollider2D>();

        // Identify space group, add yourself to it
        spaceGroup = chunk.spaceGroupLookup[chunkPos];
        // Joining spaceTiles ties this tile to its group; Kill removes it again, so the list holds
        // only live tiles.
        spaceGroup.spaceTiles.Add(this);
        activated = spaceGroup.active;

        // Is it active
        prop |= Prop.PUFFS;
        // An inactive tile keeps the sprite set by the base constructor; only an active tile gets
        // the world A or B space sprite.
        if (activated) renderer.sprite = world == Tile.World.A ? Lib.inst.spaceA : Lib.inst.spaceB;

        // Properly position and size collider
        collider = Recycler.Get(Position: Vector3.zero, Size: renderer.sprite.bounds.size, Name: id, Parent: gameObject.transform, Layer: FLOOR_LAYER[world]);
        // Mapping the collider back to this tile lets handlers that look up colliderTileLookup
        // find it.
        map.colliderTileLookup[collider] = this;
        collider.enabled = activated;

        // Add floors
        if (chunk.floorLines.ContainsKey(chunkPos))
        {
            // d is a Dir bit mask, e.g. UP|RIGHT gives a top line and a right line; because of the
            // else-if, a mask with both UP and DOWN draws only the top line.
            Dir d = chunk.floorLines[chunkPos];
            SpriteRenderer floorRenderer = null;
            if (renderers == null) renderers = new List<SpriteRenderer>();

            // Does it need any floor lines
            if ((d & Dir.UP) != 0)
            {
                floorRenderer = Recycler.Get(new Vector3(0, 8), Lib.inst.floorLineHoriz[0], "groundLine", "lineHoriz", transform);
                // Only horizontal lines are animated, so anim holds at most one animation; the
                // scene follows the player's world and falls back to A when there is no player.
                anim = map.AddAnim(floorRenderer, Lib.inst.floorLineScenes, "idle" + (gc.player != null ? gc.player.GetWorld() : Tile.World.A), false, 0, false);
                // A random start frame keeps neighbouring lines from animating in lockstep.
                anim.SetFrame(Rng.GetFloat(anim.scene.frames.Length));
                map.floorAnims.Add(anim);
                renderers.Add(floorRenderer);
                AddEdgeCollider(Dir.UP);
            } else if ((d & Dir.DOWN) != 0)
            {
                floorRenderer = Recycler.Get(new Vector3(0, -8), Lib.inst.floorLineHoriz[0], "groundLine", "lineHoriz", transform);
                anim = map.AddAnim(floorRenderer, Lib.inst.floorLineScenes, "idle" + (gc.player != null ? gc.player.GetWorld() : Tile.World.A), false, 0, false);
                anim.SetFrame(Rng.GetFloat(anim.scene.frames.Length));
                map.floorAnims.Add(anim);
                renderers.Add(floorRenderer);
                AddEdgeCollider(Dir.DOWN);
            }
            if ((d & Dir.RIGHT) != 0)
            {
                floorRenderer = Recycler.Get(new Vector3(8, 0), Lib.inst.floorLineVert, "groundLine", "lineVert", transform);
                renderers.Add(floorRenderer);
                AddEdgeCollider(Dir.RIGHT);
            }
            if ((d & Dir.LEFT) != 0)
            {
                floorRenderer = Recycler.Get(new Vector3(-8, 0), Lib.inst.floorLineVert, "groundLine", "lineVert", transform);
                // The left line reuses the vertical sprite, rotated with flipHoriz to mirror the
                // right one.
                floorRenderer.transform.localRotation = Lib.flipHoriz.localRotation;
                renderers.Add(floorRenderer);
                AddEdgeCollider(Dir.LEFT);
            }

            // Set anim to off if it's supposed to be off...
            if (!activated && anim != null) anim.SetScene("off");
        }
    }

	/// <summary>
	/// Reset calls this to flip the tile to the opposite state.
	/// </summary>
	public void Toggle()
	{
		SetActivated(!activated);
	}

	public void SetActivated(bool state)
	{
		// Turning off shows the blank sprite; the on branch replaces it with the world's space
		// sprite.
		Sprite sprite = Lib.inst.blank;

		// Turning on plays the haze toward this tile's world; turning off plays it toward the
		// flipped world from FLIP_WORLD.
		if (state)
		{
			sprite = world == Tile.World.A ? Lib.inst.spaceA : Lib.inst.spaceB;

			// Turn's on there ground line animation
			if (anim != null)
			{
				anim.SetScene("idle" + (gc.player != null ? gc.player.GetWorld() : Tile.World.A));
				anim.SetFrame(Rng.GetFloat(anim.scene.frames.Length));
			}

			// Haze Animation
			map.TempAnim(transform.localPosition,
						 "flip" + world,
						 Lib.inst.spaceFlipScenes,
						 "to" + world,
						 layer: "back");
		} else
		{
			// Turns off their ground anim
			if (anim != null) anim.SetScene("off");

			// Haze Animation
			map.TempAnim(transform.localPosition,
						 "flip" + Tile.FLIP_WORLD[world],
						 Lib.inst.spaceFlipScenes,
						 "to" + FLIP_WORLD[world],
						 layer: "back");
		}

		renderer.sprite = sprite;

		// The edges, the main collider and the flag change together, so physics always matches the
		// visible state.
		edges.ForEach(c => c.enabled = state);
		collider.enabled = state;
		activated = state;

		// Destroy: only turning on kills the monsters in the block.
		if (!state) return;
		// The query box spans 8 units on each side of the tile's position, a 16 by 16 area, and
		// only hits colliders in allMonsterMask.
		Vector2 size = new Vector2(8, 8);
		Collider2D[] cols = Physics2D.OverlapAreaAll((Vector2)transform.position - size, (Vector2)transform.position + size, Lib.inst.allMonsterMask);
		for (int i = 0; i < cols.Length; i++)
		{
			if (map.colliderTileLookup.ContainsKey(cols[i]))
			{
				Tile t = map.colliderTileLookup[cols[i]];
				// Colliders missing from the lookup are skipped; the player and inactive tiles are
				// spared.
				if (t.active && t != gc.player) t.Death();
			}
		}
	}

	public void AddEdgeCollider(Dir d)
	{
		// The edge sits one step in direction d, scaled by Map.SCALE, sized like the tile sprite
		// and placed on the opposite world's floor layer.
		BoxCollider2D edge = Recycler.Get(Tile.DIR_TO_STEP[d] * Map.SCALE, renderer.sprite.bounds.size, Name: "Edge" + FLIP_WORLD[world], Parent: gameObject.transform, Layer: FLOOR_LAYER[FLIP_WORLD[world]]);
		// A new edge takes the tile's current state.
		edge.enabled = activated;
		edges.Add(edge);
	}

    public override void Reset()
    {
        // Toggles only when out of step with the group, so calling Reset twice changes nothing.
        if (activated != spaceGroup.active) Toggle();
    }

    public override void Kill(bool pool = true)
    {
        spaceGroup.spaceTiles.Remove(this);
        // Edges go back to the recycler only when pooling; base.Kill tears down the rest.
        if (pool) foreach (BoxCollider2D c in edges) Recycler.Put(c);
        base.Kill(pool);
    }
}
