/*
 * Stops the player who lands while touching the pole. The first entering collider sets the
 * player's landingCallback to HitTrigger, and contacts counts the overlaps. HitTrigger spins the
 * pole and stops the player only if something still overlaps when it runs.
 */
using UnityEngine;

public class StopPole : Tile
{
    public int contacts;

    public StopPole(string id, Pos p, Chunk chunk)
        : base(id, p, "entity", chunk)
    {
        // Set world
        SetWorldById();

        // Set up collider
        collider = gameObject.GetComponent<Collider2D>();
        map.AddColliderEnter(collider, Hit);
        map.AddColliderExit(collider, Exit);

        // Gete animation ready
        anim = map.AddAnim(renderer, Lib.inst.stopPoleScenes, "idle" + world);
    }

    public void Hit(Collider2D c)
    {
        contacts++;
        // Later overlaps while one is already counted don't re-register the callback.
        if (contacts > 1) return;
        gc.player.landingCallback = HitTrigger;
    }

    public virtual void HitTrigger()
    {
        // A landing after every overlap has exited does nothing.
        if (contacts <= 0) return;
        anim.SetScene("spin" + world);
        SoundManager.QueueSound("stop-sign", 1f);
        gc.player.StopAndWait();
    }

    public void Exit(Collider2D c)
    {
        if (contacts > 0) contacts--;
    }

    public override void Reset()
    {
        // Clears the overlap count so the pole starts fresh.
        contacts = 0;
    }

    public override void Kill(bool pool = true)
    {
        base.Kill(false);
    }
}
