/*
 * A switch whose on/off setting is stored in the map under SwitchId. On first contact it toggles
 * that setting, refreshes its animation and sound from it, and propagates to the positions in the
 * chunk's conn list. Actors there get SwitchToggle(true), and space tiles flip their whole space
 * group. contacts counts overlapping colliders so that further entries don't retrigger, and Reset
 * clears the count and rereads the setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class Switch : Tile
{
    public bool power;
    public int contacts;

    public Switch(string id, Pos p, Chunk chunk)
        : base(id, p, "entity", chunk)
    {
        // Add animation
        power = map.GetSwitchSetting(this);
        // The initial scene is "off" or "on" plus the world, e.g. "onA".
        anim = map.AddAnim(renderer, Lib.inst.switchScenes, POWER_STR[power] + world, false, 0, true);

        // Collider
        collider = gameObject.GetComponent<BoxCollider2D>();
        map.AddColliderEnter(collider, Hit);
        map.AddColliderExit(collider, Exit);
    }

    // The key of this switch's setting in the map; GetSwitchSetting reads the same one.
    public string SwitchId()
    {
        return chunk.name + chunkPos;
    }

    // Tell actor tile at Conn to SwitchToggle
    public void Propagate()
    {
        if (chunk.conn.ContainsKey(chunkPos))
        {
            foreach (Pos p in chunk.conn[chunkPos])
            {
                if (chunk.tileLookup.ContainsKey(p))
                {
                    Tile t = chunk.tileLookup[p];
                    if (t is Actor)
                    {
                        (t as Actor).SwitchToggle(true);
                    } else if (t is Space)
                    {
                        // Toggles the whole space group at p, so every space in it flips, not only
                        // the tile found.
                        chunk.spaceGroupLookup[p].Toggle();
                    }
                }
            }
        }
    }

    public void Hit(Collider2D c)
    {
        // Only an entry while nothing else overlaps toggles the switch.
        if (contacts == 0)
        {
            map.ToggleSwitch(this);
            // Must come after ToggleSwitch so it reads the new setting.
            Update();
            Propagate();
        }
        contacts++;
    }

    public void Update()
    {
        power = map.GetSwitchSetting(this);
        if (power)
        {
            anim.SetScene("hit" + world);
            SoundManager.QueueSound("switch-on");
        } else
        {
            anim.SetScene("off" + world);
            SoundManager.QueueSound("switch-off");
        }
    }

    public void Exit(Collider2D c)
    {
        contacts--;
    }

    public override void Reset()
    {
        contacts = 0;
        // Rereading the setting on reset also queues the matching switch sound.
        Update();
    }

    public override void Kill(bool pool = true)
    {
        base.Kill(false);
    }

    /// <summary>
    /// Maps power to the scene prefix used in the constructor.
    /// </summary>
    public static Dictionary<bool, string> POWER_STR = new Dictionary<bool, string>()
    {
        { false, "off" },
        { true, "on" }
    };
}
