/*
 * Plays a numbered sprite sequence on a UI Image, loading one frame from Resources per Update,
 * with a start delay, a hold after the last frame, an optional loop point and sounds tied to frame
 * numbers. Awake builds the sound map and sets count to -1 so the first active Update shows frame
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteMovie : MonoBehaviour
{
    public Image img;
    public string framesFolder;
    public int lastFrame;
    [HideInInspector]
    public int count;
    public int loopFrame = -1;
    public int leadingZeros = 1;
    public int startDelay = 0;
    public int endDelay = 0;
    public List<int> soundFrames;
    public List<string> soundNames;
    public bool paused = false;
    [HideInInspector]
    public bool hasLooped = false;

    protected int endCount;
    protected Sprite loadedFrame;

    protected Dictionary<int, string> soundEvents;

    // Use this for initialization
    void Awake()
    {
        soundEvents = new Dictionary<int, string>();

        // Pairs match by index up to the shorter list; a repeated frame keeps the later name.
        for (int i = 0; i < soundFrames.Count && i < soundNames.Count; i++)
        {
            soundEvents[soundFrames[i]] = soundNames[i];
        }
        loadedFrame = img.sprite;
        count = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (paused) return;
        if (startDelay <= 0)
        {
            if (count < lastFrame)
            {
                count++;

                if (soundEvents.ContainsKey(count))
                {
                    SoundManager.PlaySound(soundEvents[count], 1);
                }

                // Padded to at least leadingZeros + 1 digits and appended straight to
                // framesFolder: with 1, frame 5 loads folder + 05.
                string str = "" + count;
                while (str.Length < leadingZeros + 1)
                {
                    str = "0" + str;
                }

                loadedFrame = Resources.Load<Sprite>(framesFolder + str);
                img.sprite = loadedFrame;
                endCount = endDelay;
            }
            else
            {
                if (endCount > 0)
                {
                    endCount--;
                    return;
                }

                // count one below loopFrame lets the next Update advance onto it; endCount resets
                // per frame, so the end hold repeats each pass.
                if (loopFrame > -1)
                {
                    count = loopFrame - 1;
                    hasLooped = true;
                }
            }
        }
        else
        {
            startDelay--;
        }
    }
}
