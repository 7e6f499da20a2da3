/*
 * Creates a legacy UI Text child under a UI object, using a font loaded once from Resources and
 * cached in a static field shared by all calls. The full overloads log and return null when the
 * parent lacks a RectTransform; otherwise they add a new object named textObj, size it and set
 * font size, colour, font and message. The short overload uses black at size 10 and discards the
 * result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TempText  {
	
    public static UnityEngine.Font font;

	public TempText ()
	{
	}

    public static void AddTo(GameObject parent, string msg)
    {
        AddTo(parent, msg, Color.black);
    }

    public static Text AddTo(GameObject parent, string msg, Color col, int fontSize = 10)
    {
        RectTransform rt = parent.GetComponent<RectTransform>();
        if (rt == null)
        {
            Debug.Log(parent + " is not a UnityEngine.UI object - cannot add CheapoText");
            return null;
        }

        if (font == null)
        {
            font = Resources.Load<Font>("arial");
        }


        Text text;
        GameObject obj = new GameObject("textObj");
        Transform objTransform = obj.transform;
        objTransform.SetParent(parent.transform);
        objTransform.localPosition = new Vector3();
        // Adding Text gives the object a RectTransform, which UI graphics require, so the lookup
        // below finds it.
        text = obj.AddComponent<Text>();

        RectTransform textRect = obj.GetComponent<RectTransform>();
        // This overload copies the parent's sizeDelta and sits at the parent's origin; the one
        // below takes position and size from its arguments.
        textRect.sizeDelta = rt.sizeDelta;

        text.fontSize = fontSize;
        text.color = col;
        text.font = font;
        text.text = msg;


        return text;
    }
    
    public static Text AddTo(GameObject parent, string msg, Color col, Vector3 pos, Vector2 sizeDelta, int fontSize = 10)
    {
        RectTransform rt = parent.GetComponent<RectTransform>();
        if (rt == null)
        {
            Debug.Log(parent + " is not a UnityEngine.UI object - cannot add CheapoText");
            return null;
        }

        if (font == null)
        {
            font = Resources.Load<Font>("arial");
        }


        Text text;
        GameObject obj = new GameObject("textObj");
        Transform objTransform = obj.transform;
        objTransform.SetParent(parent.transform);
        objTransform.localPosition = pos;
        text = obj.AddComponent<Text>();

        RectTransform textRect = obj.GetComponent<RectTransform>();
        textRect.sizeDelta = sizeDelta;

        text.fontSize = fontSize;
        text.color = col;
        text.font = font;
        text.text = msg;


        return text;
    }
}
