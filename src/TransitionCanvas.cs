/*
 * Runs screen transitions as a queue of covers instantiated from prefab. ToScene, ToMethod and
 * ToMethodDelayed each create one, which opens at once if no cover is current; otherwise it waits
 * in next and replaces any cover already waiting there. Only the current cover's Update drives a
 * frame-counted state machine from OPENING to OPEN to CLOSING, either sliding by offset or fading
 * a white fill. At the end of opening it invokes call or starts an async scene load. On finishing
 * its close it promotes next, opens it and destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TransitionCanvas : MonoBehaviour
{
	/// <summary>
	/// WAITING covers sit idle until Open is called; Update advances only the cover held in
	/// current.
	/// </summary>
	public enum State { WAITING, OPENING, OPEN, CLOSING };
	[HideInInspector] public State state;

	public enum ChangeOver { SCENE, METHOD, METHOD_DELAYED }
	[HideInInspector] public ChangeOver changeOver;

	public enum Mode { SLIDE, FLASH }
	[HideInInspector] public Mode mode;

	public Image background;
	public Image words;
	public Image loading;
	public Sprite whiteFill;

	AsyncOperation asyncOp;

	float offset;
	/// <summary>
	/// Frames left in the current opening or closing phase, decremented once per Update.
	/// </summary>
	int count;
	/// <summary>
	/// Frame lengths per mode; FLASH's 8 gives an alphaStep of 1/8 = 0.125.
	/// </summary>
	static public Dictionary<Mode,int> IN_DELAY = new Dictionary<Mode,int> {
		{ Mode.SLIDE, 15 },
		{ Mode.FLASH, 8 }
	};
	static public Dictionary<Mode,int> OUT_DELAY = new Dictionary<Mode,int> {
		{ Mode.SLIDE, 15 },
		{ Mode.FLASH, 8 }
	};
	
	float alphaStep;

	/// <summary>
	/// Frames the SLIDE scene path waits before it enables the loading image.
	/// </summary>
	public const int SHOW_LOAD_DELAY = 20;
	int showLoadCount;

	[HideInInspector] public string scene;
	[HideInInspector] public UnityEngine.Events.UnityAction call;

	/// <summary>
	/// Slide distance; InitPos reads it before Open overwrites it from the camera size.
	/// </summary>
	static public Vector2 BACK_SIZE = new Vector2(372, 360);

	static public GameObject prefab;
	static public TransitionCanvas current;
	static public TransitionCanvas next;

	/// <summary>
	/// fallback is stored in call and is invoked only when the scene cannot be loaded.
	/// </summary>
	static public void ToScene(string scene, UnityAction fallback = null, Mode mode = Mode.SLIDE)
	{
		CameraControl.Init();

		Debug.Log("TRANSITION TO: "+scene);
		TransitionCanvas t = CreateTransition(ChangeOver.SCENE, mode);
		t.scene = scene;
		t.call = fallback;
	}

	static public void ToMethod(UnityAction call, Mode mode = Mode.SLIDE)
	{
		Debug.Log("TRANSITION TO: "+call);		
		TransitionCanvas t = CreateTransition(ChangeOver.METHOD, mode);
		t.call = call;
	}

	/// <summary>
	/// Nothing in this class calls Close for METHOD_DELAYED, so that cover stays open after call
	/// runs until something outside calls Close.
	/// </summary>
	static public void ToMethodDelayed(UnityAction call, Mode mode = Mode.SLIDE)
	{
		TransitionCanvas t = CreateTransition(ChangeOver.METHOD_DELAYED, mode);
		t.call = call;
	}

	/// <summary>
	/// prefab must carry a TransitionCanvas. DontDestroyOnLoad keeps the cover alive through the
	/// scene it loads. A request made while one is already queued replaces next, which is destroyed.
	/// </summary>
	static private TransitionCanvas CreateTransition(ChangeOver changeOver, Mode mode)
	{
		// create new transition..
		GameObject go = GameObject.Instantiate(prefab);
		GameObject.DontDestroyOnLoad(go);
		TransitionCanvas t = go.GetComponent<TransitionCanvas>();
		t.mode = mode;
		t.InitPos();
		t.changeOver = changeOver;		
		t.state = TransitionCanvas.State.WAITING;

		// add to queue, or boot!..
		if(current != null)
		{	
			// Only one cover can wait; an earlier waiting request is dropped.
			if(next != null) Destroy(next.gameObject);
			next = t;
		}
		else
		{
			// first in line, fire in da hole!..
			current = t;	
			current.Open();
		}

		return t;
	}

	public void InitPos()
	{
		TrackCamera();

		switch(mode)
		{
			// SLIDE starts a full width to the right of the camera.
			case Mode.SLIDE: offset = BACK_SIZE.x; break;

			case Mode.FLASH: 
				offset = 0;
				background.color = new Color(1, 1, 1, 0);
				background.sprite = whiteFill;
				break;	
		}

		showLoadCount = SHOW_LOAD_DELAY;
		if(loading != null) loading.enabled = false;
	}

	public void Open()
	{
		state = State.OPENING;

		TrackCamera();
		RectTransform rt = background.rectTransform;
		rt.sizeDelta= new Vector2(CameraControl.WIDTH, rt.sizeDelta.y);

		SoundManager.PlaySound("transition", 1);
		if(loading != null) loading.enabled = false;

		BACK_SIZE = CameraControl.SIZE;		

		if(mode == Mode.FLASH) alphaStep = 1f / IN_DELAY[mode];

		count = IN_DELAY[mode];
	}

	public void Close()
	{
		// Closing always starts from the centred position, whatever offset opening left.
		offset = 0;
		state = State.CLOSING;

		TrackCamera();
		count = OUT_DELAY[mode];

		if(mode == Mode.FLASH) 
		{
			alphaStep = 1f / OUT_DELAY[mode];
			background.color = new Color(1, 1, 1, 1);
		}
	}

	public void TrackCamera()
	{
		transform.position = new Vector3( 
			Camera.main.transform.localPosition.x + offset,
			Camera.main.transform.localPosition.y,
			-9.5f
		);
	}

	private void Update()
	{
		TrackCamera();

		// head of the queue..
		if(current == this)
		{
			switch(state)
			{
				case State.OPENING:
					if(count > 0)
					{
						count --;

						switch(mode)
						{
							case Mode.SLIDE: 
								offset = (float) Easing.CubicEaseIn(count, 0, BACK_SIZE.x, IN_DELAY[mode]);
								break;

							case Mode.FLASH: 
								// FLASH example: count drops from 8 to 7, so alpha = 1 - 7 × 0.125
								// = 0.125, and it reaches 1 when count hits 0.
								float alpha = 1f - (count * alphaStep);	
								background.color = new Color(1, 1, 1, alpha);
								break;
						}
					}
					else
					{
						state = State.OPEN;
						// For METHOD, call runs while the screen is covered and closing starts on
						// the same frame.
						switch(changeOver)
						{
							case ChangeOver.METHOD: 
								call.Invoke(); 
								Close(); 
								break;

							case ChangeOver.METHOD_DELAYED: 
								call.Invoke(); 
								break;

							case ChangeOver.SCENE: 
								// False when the scene is not in the build; then the fallback runs
								// and the cover closes without loading.
								if(Application.CanStreamedLevelBeLoaded(scene))
								{
									if(mode == Mode.SLIDE) 
									{
										// show loading for a while
										if(showLoadCount <= 0 && loading != null)
										{
											loading.enabled = true;
										}
										else showLoadCount --;
									}

									GameController.TrackGameEvents(scene);
									Resources.UnloadUnusedAssets();
									System.GC.Collect();

									// The coroutine is started by its name, so renaming LoadLevel
									// breaks this call.
									StartCoroutine("LoadLevel");
									state = State.OPEN;
								}
								else 
								{
									Debug.Log("cannot load scene: "+scene+" - is it included in the build?");
									// call fallback?..
									if(call != null) call.Invoke();
									// close..
									Close();
								}
								break;
						}
						PlayerPrefs.Save();
					}
					break;

				case State.OPEN:
					switch(changeOver)
					{
						case ChangeOver.SCENE: 
							// Polled every frame until the loaded scene becomes active; the cover
							// survives the load because it is marked DontDestroyOnLoad.
							if(SceneManager.GetActiveScene().name == scene)
							{
								// destroy builtin buttons highlight folly!
								UnitysUIMaintainterIsAMoron();
								Close(); 
							}
							break;
					}
					break;

				case State.CLOSING:
					if(count > 0)
					{
						count --;	

						switch(mode)
						{
							case Mode.SLIDE: 
								offset = (float) Easing.CubicEaseOut(count, -BACK_SIZE.x, BACK_SIZE.x, OUT_DELAY[mode]);
								break;

							case Mode.FLASH: 
								// FLASH close example: after the first frame alpha = 7 × 0.125 =
								// 0.875, falling to 0.
								float alpha = count * alphaStep;	
								background.color = new Color(1, 1, 1, alpha);
								break;
						}
					}
					else
					{
						// destroy bits..
						background.enabled = false;
						if(loading != null) loading.enabled = false;
						// next is promoted before this object is destroyed, and Open sets its
						// state so that its own Update continues the queue.
						current = next;
						next = null;
						// check for more in queue!..
						if(current != null) current.Open();
						GameObject.Destroy(gameObject);
					}
					break;
			}
		}
	}

	private IEnumerator LoadLevel()
	{
		asyncOp = SceneManager.LoadSceneAsync(scene);
		yield return asyncOp;
	}

	static public void UnitysUIMaintainterIsAMoron()
	{
		// Clears highlightedSprite on every Button that FindObjectsOfTypeAll returns, including
		// inactive ones, except on the WEB platform.
		if(InitGame.platform != InitGame.Platform.WEB)
		{
			Button[] buttons = Resources.FindObjectsOfTypeAll<Button>();
			for(int i=0; i<buttons.Length; i++) 
			{
				// SpriteState is a struct, so it is copied, changed and then assigned back.
				SpriteState state = buttons[i].spriteState;
				state.highlightedSprite = null;
				buttons[i].spriteState = state;
			}
		}
	}
}
