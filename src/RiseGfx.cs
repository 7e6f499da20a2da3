/*
 * Eases a sprite vertically into its resting local position over DELAY steps while fading it in,
 * after an optional wait counted in Main calls. The constructor records the resting position,
 * shifts the holder 16 units away (below when up, above otherwise), hides the sprite and
 * precomputes per-step values. Each later Main call derives position and alpha from the remaining
 * count and clears active at zero. Kill snaps both back to the finished state.
 */
using UnityEngine;

public class RiseGfx : Gfx
{
    public float startZPos;
    public Vector3 startV;
    public int count;
    public int wait;
    public float vy;
    public float alphaStep;
    public bool up;
    public string name;

    public const int DELAY = 10;

    public RiseGfx(SpriteRenderer r, int wait = 0, bool up = true) : base(r)
    {
        float vyend = -16;

        count = DELAY;
        this.wait = wait;
        this.up = up;
        name = r.name;

        startV = holder.localPosition;
        holder.localPosition = startV + new Vector3( 0, up ? vyend : -vyend );
        float dir = up? 1 : -1;

        var c = renderer.color;
        c.a = 0;
        renderer.color = c;

        // For up: vy = -16 / 10 = -1.6 and alphaStep = 0.1, so the first step (count 9) gives
        // offset -14.4 and alpha 0.1.
        vy = vyend / count * dir;
        alphaStep = 1f / count * dir;

        active = true;
    }

    public override void Main()
    {
        if (wait > 0)
        {
            wait--;
            return;
        }

        count--;
        if (count > 0)
        {
            if (holder == null)
            {
                active = false;
                Debug.Log("Transform destroyed? " + name);
            }
            else
            {
                holder.localPosition = startV + new Vector3( 0, count * vy );
                var c = renderer.color;
                c.a = 1f - count * alphaStep;
                renderer.color = c;
            }
        }
        else
        {
            active = false;
        }
    }

    public override void Kill(bool pool = true)
    {
        if (holder != null)
        {
            holder.localPosition = startV;
        }
        var c = renderer.color;
        c.a = 1;
        renderer.color = c;
        if (!up)
        {
            base.Kill(pool);
        }
    }
}
