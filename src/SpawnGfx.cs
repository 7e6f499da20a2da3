/*
 * Plays a short spawn effect: the sprite switches to a flash material, hops upward under damped
 * gravity and its flash amount steps down over three Main updates. Release restores the recorded
 * position and material and stops the effect; Kill calls it at most once.
 */
using UnityEngine;

public class SpawnGfx : Gfx
{
    public Material startMaterial;
    public Vector3 startV;
    public int count;
    public float hop;
    public float vy;
    public float flashStep;

    public const float GRAV = 1.2f;
    public const float DAMP = 0.98f;

    public bool released = false;

    public SpawnGfx(SpriteRenderer r)
        : base(r)
    {
        killMethod = Gfx.KillMethod.NONE;

        count = 4;
        startMaterial = r.sharedMaterial;
        startV = holder.localPosition;
        renderer.material = Lib.inst.flashMaterial;
        hop = 0;
        vy = -8;
        flashStep = (1f / count);

        active = true;
    }

    public override void Main()
    {
        count--;
        if (count > 0)
        {
            // From vy = -8, hop runs about 6.64, 11.95 and 15.95 while the flash amount goes 0.75,
            // 0.5, 0.25; the holder stays raised until Release.
            vy = vy * DAMP + GRAV;
            hop -= vy;
            if (hop < 0)
            {
                vy = -vy;
                hop = 0;
            }

            holder.localPosition = startV + new Vector3( 0, hop );

            renderer.material.SetFloat(Lib.flashAmountId, flashStep * count);
        }
        else
        {
            active = false;
        }
    }

    public void Release()
    {
        holder.localPosition = startV;
        renderer.material = startMaterial;
        active = false;
        released = true;
    }

    public override void Kill(bool pool = true)
    {
        if (!released)
        {
            Release();
        }
    }
}
