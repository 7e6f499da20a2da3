/*
 * Keeps one scene-surviving object whose Update flips the static yes every frame, so callers can
 * act on alternate frames.
 */
using UnityEngine;

public class FrameSkip : MonoBehaviour
{
	static GameObject host;
	static public bool yes;

	private void Awake()
	{
		host = gameObject;
		DontDestroyOnLoad(host);
	}

	private void Update()
	{
		yes = !yes;
	}

	static public void Create()
	{
		GameObject go = new GameObject("FrameSkip");
		go.AddComponent<FrameSkip>();
	}
}
