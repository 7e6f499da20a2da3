/*
 * Renders text as bitmap-font sprites laid out inside rect. A static character map, loaded once
 * from Resources and shared by all instances, turns each lowercased character into a sprite.
 * UpdateText returns the previous glyph renderers to a per-instance pool kept under a child named
 * pool, splits the text into lines at break characters and, when wordWrap is on, at the last space
 * or mid-word, records each line's width and height, then places every glyph by the chosen
 * alignment. SetText is the usual entry point; Splice moves a wrapped word onto the next line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SpliceExtension
{
    /// <summary>
    /// Returns Size items from Start and removes them from Source: [a, b, c, d] spliced at 1 for 2
    /// returns [b, c] and leaves [a, d]. A range past the end makes RemoveRange throw.
    /// </summary>
    public static List<T> Splice<T>(this List<T> Source, int Start, int Size)
    {
        List<T> list = Source.Skip(Start).Take(Size).ToList();
        Source.RemoveRange(Start, Size);
        return list;
    }
}

/// <summary>
/// With ExecuteInEditMode the component also runs in the editor, where DestroySprites relies on
/// DestroyImmediate.
/// </summary>
[ExecuteInEditMode]
public class SpriteText : MonoBehaviour {

    [Multiline]
    public string text = "text";
	public float lineSpacing = 8;
	public float whitespaceLength = 4;
	public float width = 48, height = 16;
	public Color color = Color.white;
	public float tracking;

	public enum AlignHoriz { LEFT, CENTER, RIGHT }
	public enum AlignVert { TOP, CENTER, BOTTOM }
	public AlignHoriz alignHoriz = AlignHoriz.LEFT;
	public AlignVert alignVert = AlignVert.TOP;
	public bool wordWrap = false;

	public float border = 0;

	/// <summary>
	/// One list per laid-out line; glyphs are SpriteRenderers and each whitespace or unmapped
	/// character is a null entry.
	/// </summary>
	[HideInInspector]
	public List<List<SpriteRenderer>> lines;
	/// <summary>
	/// Measured line widths; a wrapped line's width stops at the end of its last word.
	/// </summary>
	[HideInInspector]
	public List<float> lineWidths;
	/// <summary>
	/// Each line's height is lineSpacing or its tallest sprite, whichever is larger;
	/// lineHeightsTotal sums them.
	/// </summary>
	[HideInInspector]
	public List<float> lineHeights;
	[HideInInspector]
	public List<string> textLines;
	[HideInInspector]
	public float lineHeightsTotal;


	public bool visible = true;
    
    public Sprite[] spriteInserts;

	public bool editorRefresh = false;

    public string sortingLayerName = "Default";

	protected static Vector3 defaultScale = new Vector3( 1, 1, 1 );
	/// <summary>
	/// Null before the first UpdateText and after DestroySprites; SetVisible uses that state to
	/// choose destroying over hiding.
	/// </summary>
	protected Stack<SpriteRenderer> spritePool;
	protected GameObject spritePoolAnchor;

    /// <summary>
    /// UpdateText copies rect.width and rect.height into width and height, overwriting them on
    /// every layout.
    /// </summary>
    public Rect rect;

	/// <summary>
	/// Filled once by InitCharacters while initialised is false, then shared by every instance.
	/// </summary>
	public static Dictionary<char, Sprite> characters;

	public static bool initialised =false;
	public static Sprite[] sprites;

    void Awake()
    {
    }

    void InitPool()
    {
		// The anchor is a child, so DestroySprites removes it along with the glyphs.
		spritePool = new Stack<SpriteRenderer>();
		spritePoolAnchor = new GameObject("pool");
		spritePoolAnchor.transform.parent = transform;
    }

	void InitCharacters()
	{
		// Letters, digits and the listed punctuation map to fixed indices, so the sheet must hold
		// at least 53 sprites; any other character, the space included, is laid out as whitespace.
		sprites = Resources.LoadAll<Sprite>("Textures/font-small-chunk-8x8");
		Dictionary<char, Sprite> ch = new Dictionary<char, Sprite>();
		ch.Add( 'a', sprites[0] );
		ch.Add( 'b', sprites[1] );
		ch.Add( 'c', sprites[2] );
		ch.Add( 'd', sprites[3] );
		ch.Add( 'e', sprites[4] );
		ch.Add( 'f', sprites[5] );
		ch.Add( 'g', sprites[6] );
		ch.Add( 'h', sprites[7] );
		ch.Add( 'i', sprites[8] );
		ch.Add( 'j', sprites[9] );
		ch.Add( 'k', sprites[10] );
		ch.Add( 'l', sprites[11] );
		ch.Add( 'm', sprites[12] );
		ch.Add( 'n', sprites[13] );
		ch.Add( 'o', sprites[14] );
		ch.Add( 'p', sprites[15] );
		ch.Add( 'q', sprites[16] );
		ch.Add( 'r', sprites[17] );
		ch.Add( 's', sprites[18] );
		ch.Add( 't', sprites[19] );
		ch.Add( 'u', sprites[20] );
		ch.Add( 'v', sprites[21] );
		ch.Add( 'w', sprites[22] );
		ch.Add( 'x', sprites[23] );
		ch.Add( 'y', sprites[24] );
		ch.Add( 'z', sprites[25] );
		ch.Add( '0', sprites[28] );
		ch.Add( '1', sprites[29] );
		ch.Add( '2', sprites[30] );
		ch.Add( '3', sprites[31] );
		ch.Add( '4', sprites[32] );
		ch.Add( '5', sprites[33] );
		ch.Add( '6', sprites[34] );
		ch.Add( '7', sprites[35] );
		ch.Add( '8', sprites[36] );
		ch.Add( '9', sprites[37] );
		ch.Add( '%', sprites[38] );
		ch.Add( '?', sprites[39] );
		ch.Add( '!', sprites[40] );
		ch.Add( '.', sprites[41] );
		ch.Add( ',', sprites[42] );
		ch.Add( '@', sprites[43] );
		ch.Add( '\'', sprites[44] );
		ch.Add( '"', sprites[45] );
		ch.Add( '\\', sprites[46] );
		ch.Add( '-', sprites[47] );
		ch.Add( '+', sprites[48] );
		ch.Add( '(', sprites[49] );
		ch.Add( ')', sprites[50] );
		ch.Add( '=', sprites[51] );
		ch.Add( '/', sprites[52] );

		characters = ch;

		initialised = true;
	}


    void OnDrawGizmosSelected()
    {
        // Outer box is width by height; the inner one shows the area left after border on every
        // side.
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, new Vector3(width, height, 0));
		if (border > 0)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(transform.position, new Vector3(width-border*2, height-border*2, 0));
		}
    }
    
	public void SetText( string str )
	{
		// Assigning text alone does not rebuild the glyphs; UpdateText does.
		text = str;
        
        UpdateText();
    }

    public void SetVisible( bool value )
    {
        visible = value;

        // After this branch lines is null, so a later SetVisible(true) shows nothing until
        // UpdateText runs again.
        if (!value && spritePool == null) // not in editor, so totally destroy sprites
        {
            DestroySprites();
        }
        else // show/hide individual sprites
        {
            if (lines != null)
            {
                foreach (var line in lines)
                {
                    foreach (var sprite in line)
                    {
                        if (sprite != null)
                        {
                            sprite.enabled = value;
                        }
                    }
                }
            }
        }
    }

    public void DestroySprites()
    {
        lines = null;
        spritePool = null;
        spritePoolAnchor = null;
        // Children are gathered first so destroying them does not change the transform list being
        // enumerated; every child goes, glyphs and pool anchor alike.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform) { children.Add(child.gameObject); }

        children.ForEach(child => DestroyImmediate(child));
    }

    public void UpdateText()
    {
		if (!initialised) InitCharacters();

        // Clearing leftover children before making a fresh anchor keeps glyphs from an earlier
        // layout from staying outside the pool.
        if (spritePool == null)
        {
            DestroySprites();
            InitPool();
        }

        //Recycle all the sprites first and gather a list to use
        if (lines != null)
        {
            foreach (var line in lines)
            {
                foreach (var oldSprite in line)
                {
                    if (oldSprite != null)
                    {
                        oldSprite.enabled = false;
                        oldSprite.transform.parent = spritePoolAnchor.transform;
                        spritePool.Push(oldSprite);
                    }
                }
            }
        }

        width = rect.width;
        height = rect.height;

        lines = new List<List<SpriteRenderer>>();
        lineWidths = new List<float>();
        lineHeights = new List<float>();
        textLines = new List<string>();

        lineHeightsTotal = 0;

        //Now do the actual string
        List<SpriteRenderer> currentLine = new List<SpriteRenderer>();
        List<SpriteRenderer> nextLine;
        List<SpriteRenderer> specialSprites = new List<SpriteRenderer>();

        string currentLineText = "";
        string nextLineText;
        // Index just past the latest whitespace in currentLine; 0 means no space yet, which
        // selects the mid-word split below.
        int lastWordStart = 0;
        float maxPos = 0;
        float currentLineHeight = lineSpacing;

        float maxPosLastSpace = 0; //for resetting maxPos upon a whitespace character

        float currentWordWidth = 0;

        SpriteRenderer sprite;
        GameObject obj;


        // Lowercasing lets capitals use the lowercase glyphs, since the map holds no capitals.
        string str = text.ToLower();
        char ch = ' ';

        Sprite characterSprite;
        Sprite specialSprite = null;
		for (int i = 0; i < str.Length; i++)
		{
			ch = str[i];

            // An insert is written ~N~ or ~N followed by a non-digit: in a~2~b the scan reads 2,
            // skips the closing tilde and resumes at b, drawing spriteInserts[2] between. When a
            // non-digit ends the number, i = j - 1 lets the next iteration handle it. A missing or
            // out-of-range number drops the tilde and digits; a trailing tilde, or any tilde while
            // spriteInserts is null, becomes whitespace.
            if (ch == '~' && i < str.Length - 1 && spriteInserts != null)
            {
				string numStr = "";
				int j = i + 1;
				for  (; j < str.Length; j++) {
					ch = str[j];
					if (ch == '~')
					{
						j++;
						break;
					}
					if (ch < '0' || ch > '9')
					{
						break;
					}
					numStr += ch;
				}
				i = j-1;

				if (numStr != "") 
				{ 
					// A digit run too large for an int makes int.Parse throw.
					int insertIndex = int.Parse(numStr);
					if (insertIndex < spriteInserts.Length)
					{
						specialSprite = spriteInserts[insertIndex];
					}
					else
					{
						continue;
					}
				}
				else
				{
					continue;
				}
            }
            else if (ch == '\n' || ch == '\r' || ch == '|')
            {
				//new line
				lines.Add(currentLine);

				textLines.Add(currentLineText);
				lineWidths.Add(maxPos);
				lineHeights.Add(currentLineHeight);

				lineHeightsTotal += currentLineHeight;

				maxPos = 0;
				maxPosLastSpace = 0;
				lastWordStart = 0;
				currentWordWidth = 0;
                currentLineHeight = lineSpacing;

				currentLine = new List<SpriteRenderer>();
				currentLineText = "";

				continue;
			}

            //Look for a character with this letter in the char map
            if (characters.ContainsKey(ch) || specialSprite != null)
            {
                //Set the sprite we are going to use
                if (specialSprite != null)
                {
                    characterSprite = specialSprite;
                }
                else
                {
                    characterSprite = characters[ch];
                }

                //Grab a sprite from the pool or instantiate a new one
                if (spritePool.Count > 0)
                {
                    sprite = spritePool.Pop();
                    obj = sprite.gameObject;
                    sprite.enabled = visible;
                    obj.name = "char-" + ch + "" + i;
                }
                else
                {
                    obj = new GameObject("char-" + ch + "" + i);
                    sprite = obj.AddComponent<SpriteRenderer>();
                    sprite.enabled = visible;
                }
                // SetParent keeps the world transform by default and can change localScale, so
                // scale is reset right after.
                obj.transform.SetParent(this.transform);
                obj.transform.localScale = defaultScale;
                sprite.sprite = characterSprite;
                // Inserted sprites stay untinted and are gathered for the centring pass at the
                // end; glyphs take color.
                if (characterSprite == specialSprite)
                {
                    sprite.color = Color.white;
                    specialSprites.Add(sprite);
                }
                else
                {
                    sprite.color = color;
                }
				sprite.sortingLayerName = sortingLayerName;

                if (characterSprite.rect.height > currentLineHeight) currentLineHeight = characterSprite.rect.height;

                // Cleared so an insert fills only this one slot.
                specialSprite = null;

				//if it's not the first character in the string, add the tracking
				if (currentLine.Count > 0 && currentLine[currentLine.Count-1])
				{
					// A null last entry tests false, so no tracking follows a space either; the
					// placement loop's wordStart rule matches this.
					maxPos += tracking;
					currentWordWidth += tracking;
				}
                float w = characterSprite.rect.width;
                currentWordWidth += w;

                maxPos += w;

                currentLine.Add(sprite);
                currentLineText += ch;
            }
            else
            {
                // Only whitespace right after a glyph records maxPosLastSpace, so a run of spaces
                // leaves it at the end of the word before them.
                if (currentLine.Count > 0 && currentLine[currentLine.Count-1])
                {
                    maxPosLastSpace = maxPos;
                }

                maxPos += whitespaceLength;
                currentLine.Add(null);
                currentLineText += " ";
                lastWordStart = currentLine.Count;

                // Reset so that currentWordWidth measures only the current word, which
                // becomes the new line's width after a wrap.
                currentWordWidth = 0;
            }

			// Checked after every character against the width inside the border; with wordWrap
			// off, lines may run past width.
			if (maxPos > width - border*2 && wordWrap)
			{
				// Example: width 48, border 0, 8-wide glyphs and tracking 1 give maxPos 8, 17, 26,
				// 35, 44, 53; at 53 the sixth glyph moves to a new line, the old line keeps width
				// 44 and the new one starts at 8.
				if (lastWordStart == 0 && currentLine[currentLine.Count-1] != null) 
				{
					//no spaces on line: mid-word splitting needed
                    var sr = currentLine[currentLine.Count-1];
                    float glyphWidth = sr.sprite.rect.width;
                    maxPos -= tracking + glyphWidth;
                    currentLine.Remove(sr);
                    ch = currentLineText[currentLineText.Length-1];
                    currentLineText = currentLineText.Substring(0, currentLineText.Length-1);
                    
                    lines.Add(currentLine);
                    textLines.Add(currentLineText);
                    lineWidths.Add(maxPos);
                    lineHeights.Add(currentLineHeight);
                    lineHeightsTotal += currentLineHeight;

                    maxPos = glyphWidth;
                    currentLineHeight = lineSpacing;
                    maxPosLastSpace = 0;
                    lastWordStart = 0;
                    currentWordWidth = glyphWidth;

                    currentLine = new List<SpriteRenderer>();
                    currentLine.Add( sr );
                    currentLineText = "" + ch;
				}
				else
				{
                    //slice off end of current line
					nextLine = currentLine.Splice(lastWordStart, currentLine.Count - lastWordStart);
					nextLineText = currentLineText.Substring(lastWordStart, currentLineText.Length - lastWordStart);

					//add to list of lines
					lines.Add(currentLine);
					textLines.Add(currentLineText.Substring(0, lastWordStart));
					lineWidths.Add(maxPosLastSpace);
                    lineHeights.Add(currentLineHeight);
					lineHeightsTotal += currentLineHeight;

					maxPosLastSpace = 0;
					lastWordStart = 0;

					//assign spliced text to new current text
					currentLine = nextLine;
					currentLineText = nextLineText;

					maxPos = currentWordWidth;
				}
			}

		}

		// The last line is always added, so empty text still yields one empty line of height
		// lineSpacing.
		lines.Add(currentLine);
		textLines.Add(currentLineText);
		lineWidths.Add(maxPos);
        lineHeights.Add(currentLineHeight);
		lineHeightsTotal += currentLineHeight;



		Vector3 p = new Vector3(0, 0, -0.01f);
		float linePos = 0;
		float v = 0;
		float currentLineStartX = 0;
		int wordStart;

		// v starts at the top edge of the first line: border below the box top for TOP, half the
		// block height for CENTER, and for BOTTOM high enough that the last line ends border above
		// the box bottom. Height 16, border 0, TOP and two 8-high lines give v = 8 and line
		// centres at 4 and -4.
		if (alignVert == AlignVert.TOP) 
		{
			v = Mathf.Round(height*0.5f - border);
		}
		else if (alignVert == AlignVert.CENTER) 
		{
			v = Mathf.Round(lineHeightsTotal * 0.5f);
		}
		else if (alignVert == AlignVert.BOTTOM) 
		{
			v = Mathf.Round(-height*0.5f + (lineHeightsTotal + border));
		}


        for (int i = 0; i < lines.Count; i++)
        {
            linePos = 0;
            wordStart = 0;

            currentLine = lines[i];

            if (currentLine.Count > 0)
            {
                // Start positions are rounded to whole units. LEFT and RIGHT work from the box
                // edges inset by border, CENTER from the measured line width; empty lines have no
                // glyphs, so their start value is never used.
                if (alignHoriz == AlignHoriz.LEFT)
                {
                    currentLineStartX = Mathf.Round(-width * 0.5f + border);
                }
                else if (alignHoriz == AlignHoriz.CENTER)
                {
                    currentLineStartX = Mathf.Round(-lineWidths[i] * 0.5f);
                }
                else if (alignHoriz == AlignHoriz.RIGHT)
                {
                    currentLineStartX = Mathf.Round(width * 0.5f - (lineWidths[i] + border));
                }
            }


            //set vertical position
            v -= lineHeights[i] * 0.5f;
            for (int k = 0; k < currentLine.Count; k++)
            {
                sprite = currentLine[k];
                if (sprite != null)
                {
                    //if it's not the first character in the word, add the tracking
                    if (k > wordStart)
                    {
                        linePos += tracking;
                    }
                    // Glyphs are placed by their centre, half the width before and half after,
                    // matching the widths summed while measuring.
                    linePos += sprite.sprite.rect.width * 0.5f;

                    p.x = currentLineStartX + linePos;
                    p.y = v;
                    sprite.gameObject.transform.localPosition = p;

                    linePos += sprite.sprite.rect.width * 0.5f;
                }
                else
                {
                    // The next glyph starts a word, so no tracking is added after a space.
                    linePos += whitespaceLength;
                    wordStart = k + 1;
                }
            }
            v -= lineHeights[i] * 0.5f;
        }

		if (specialSprites.Count > 0)
		{
			foreach (var sp in specialSprites)
			{
				// The offset is the sprite's bounds centre, so each insert is shifted until its
				// visual centre sits on its slot, whatever its pivot.
				Vector3 offset = new Vector3 (sp.sprite.bounds.min.x + sp.sprite.bounds.size.x*0.5f, sp.sprite.bounds.min.y + sp.sprite.bounds.size.y*0.5f);
				sp.gameObject.transform.localPosition -= offset;
			}
		}
    }

}
