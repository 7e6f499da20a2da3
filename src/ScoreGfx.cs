/*
 * Shows an integer as a centred row of digit sprites, taken from Recycler and parented under a
 * given transform. The constructor builds the row through SetValue, which can be called again and
 * first hands the previous renderers back. Main fades the row through color when fade is set, and
 * Kill returns every digit renderer.
 */
using UnityEngine;

public class ScoreGfx : Gfx
{
    public int minDigits;
    public int maxDigits;
    public int _value;
    public Sprite[] sprites;
    public SpriteRenderer[] renderers;
    public int tracking = 1;

    public bool fade = false;
    public float alpha;
    public Vector3 offset;
    public Transform holder;
    private Color _color = Color.white;

    public const float FADE_STEP = 0.2f;

    public ScoreGfx(Vector3 offset, Sprite[] sprites, Transform parent, int value = 0, int maxDigits = 3, int minDigits = 1, int tracking = 1)
        : base(null)
    {
        this.sprites = sprites;
        this.offset = offset;
        holder = parent;

        SetValue(offset, value, maxDigits, minDigits, tracking);

        alpha = 1;
        active = true;
    }

    public void SetValue(Vector3 v, int value = 0, int maxDigits = 3, int minDigits = 1, int tracking = 1)
    {
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                Recycler.Put(renderers[i]);
            }
        }


        // Zero-padded to minDigits, then cut to the first maxDigits characters: 7 with minDigits 3
        // gives 007, and 12345 with maxDigits 3 gives 123. sprites[d] is drawn for digit d.
        string str = "" + value;
        while (str.Length < minDigits)
        {
            str = "0" + str;
        }
        if (str.Length > maxDigits)
        {
            str = str.Substring(0, maxDigits);
        }

        SpriteRenderer r = null;

        float totalWidth = 0;
        renderers = new SpriteRenderer[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            int digit = (int)char.GetNumericValue(str[i]);
            renderers[i] = Recycler.Get(new Vector3(0, 0, 0), sprites[digit], "scoreGfx", name : "scoreGfx"+digit);
            totalWidth += (sprites[digit].bounds.size.x);
            renderers[i].transform.SetParent(holder);

        }
        // Row width is the digit widths plus tracking between neighbours; starting half of it left
        // of v centres the row. Three 6-wide digits with tracking 1 give width 20 and centres at
        // -7, 0 and 7 relative to v.
        totalWidth += (tracking * (str.Length - 1));
        v.x -= totalWidth * 0.5f;

        for (int i = 0; i < str.Length; i++)
        {

            r = renderers[i];
            v.x += r.sprite.bounds.size.x * 0.5f;
            r.gameObject.transform.localPosition = v;

            if (i < str.Length - 1)
            {
                v.x += r.sprite.bounds.size.x * 0.5f + tracking;
            }
        }
    }

    public override void Main()
    {
        if (fade)
        {
            if (alpha > 0)
            {
                // From 1, alpha reaches about zero after five calls; the next call then clears
                // active.
                alpha -= FADE_STEP;
                var c = color;
                c.a = alpha;
                color = c;
            }
            else
            {
                active = false;
            }
        }
    }

    public Color color
    {
        get { return _color; }
        set 
        {
            // SetValue does not reapply this colour to the digits it creates.
            foreach (SpriteRenderer r in renderers)
            {
                r.color = value;
            }
            _color = value;
        }
    }


    public override void Kill(bool pool)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            Recycler.Put(renderers[i], renderers[i].transform, pool);
        }
    }
}
