/*
 * Runs the game loop as a Unity component. Update reads swipe input and key shortcuts, then Loop
 * advances the player, the live actors, the pending gfx, the anims and the camera according to the
 * State value. When protectPhysicsUpdate is on, FixedUpdate shifts the whole world back toward the
 * origin once the camera passes Map.PROTECT_PHYS_DIST. NewGame rebuilds a session from a start
 * chunk, and Reset, QuitGame and EndGame hand control to TransitionCanvas, which calls NewGame
 * afterwards. AssignInst publishes the instance through the static gc fields of other classes. The
 * static gem fields are saved to PlayerPrefs, so InitScores must run before gems is read or set.
 */
#pragma warning disable 0168
using UnityEngine;
using GAF.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.UI;

/**
GameController.cs
Purpose: Handles most of the mundane tasks, including:
  - Handling player death / checkpoints
  - Pause handling
  - Scoring
  - Anim, and Prop updates
  - Delegating Input into Swipe plate and Player input
  - Updating state of world
*/

public class GameController : MonoBehaviour
{
	#region DEBUG
	[Header("DEBUG SETTING")]
	public bool	debugging = true;
	
	[Header("CHUNK LIST TEST")]
	public bool chunkListTest = true;
	#endregion
	
	public static bool editor = true;
	public static int spriteCount = 0;
		
	static public Vector2 DEFAULT_SIZE = new Vector2(160,284);
	
	public static float DEFAULT_TIME_SCALE = 1f;
	/// <summary>
	/// Read only in FixedUpdate; while false the world is never recentred.
	/// </summary>
	public static bool protectPhysicsUpdate = false;

	/// <summary>
	/// Counts down the calls to UpdateMouseHide that see no mouse movement; any movement reloads it
	/// with MOUSE_HIDE_DELAY.
	/// </summary>
	private int mouseHideCount;
	public const int MOUSE_HIDE_DELAY = 30;

	/// <summary>
	/// Loop has cases only for IDLE, CAMERA_PAN and CHECKPOINT_PROMPT, and UpdateGfx treats
	/// CAMERA_PAN and ENDING apart from the rest.
	/// </summary>
	public enum State //Control flow logic of GameController
	{ IDLE, CONTINUE_PROMPT, CHECKPOINT_PROMPT, CAMERA_PAN, ENDING };

	public const string GAME_URL = "http://www.ralnozo.example/mobile/?app=hopswap";
	
	[Space(10)]
	public new Camera cam;
	public Text debugInfo;
	public ScoreUI gemScoreUI;
	public GameObject popUpHolder;
	public GameObject backTintHolder;
	public GameUI gameUI;
	public GameObject debugCanvas;
	public bool paused = false; // pause debugging variable

	public static GameController inst;
	/// <summary>
	/// These stay null until InitScores creates them; the gems property and TrackGameEvents read
	/// them through .n.
	/// </summary>
	static HideInt _gems;
	public static HideInt _totalGems;
	static HideInt _continueCost;
	public static TextAsset selectedLevel = null;

	public static bool reloadLevel = false;

	public State state = State.IDLE;

	// Child references
	public Map map;
	public Player player;
	public int frameCount = 0;
	int stutterCount = 0;

	private State prevState;

	// Variables
	public Transform anchor;

	/// <summary>
	/// Set to DEATH_DELAY by GameOver and decremented each frame in Loop's IDLE case while the
	/// player is inactive; Reset runs on the frame it reaches exactly zero.
	/// </summary>
	public int endCount;
	public const int DEATH_DELAY = 45;
	public const int DEATH_PAUSE_DELAY = 25;
	public const int REVIVE_DELAY = 30;
	public const int STUTTER_DELAY = 3;
	public const int TURN_DELAY = 6;
	public CameraControl camControl;
	public EaseGfx camPanGfx;
	public UnityEngine.Events.UnityAction camPanEndAction;

	//not editor
	[HideInInspector]
	public List<Gfx> gfxs;

	public Checkpoint checkpointToUnlock;

	public const int FADE_LEVEL_NUMBER_DELAY = 35;
	public const int VERSION_UPDATE_COUNT = 0;
	public int tests = 0;

	private static EaseGfx.Ease bb;

	/// <summary>
	/// Stores the controller in inst and in the static gc field of seven other classes so they can
	/// reach it; OnDestroy passes null to clear every one of them.
	/// </summary>
	static public void AssignInst(GameController target)
	{
		inst = target;
		Gfx.gc = target;
		Tile.gc = target;
		Map.gc = target;
		Chunk.gc = target;
		PopUp.gc = target;
		Anim.gc = target;
		GameUI.gc = target;
	}

	void OnDestroy()
	{
		AssignInst(null);
		Tile.map = null;
	}

	/// <summary>
	/// The PlayerPrefs wipe runs only when VERSION_UPDATE_COUNT is greater than the stored
	/// updateCount; the stored count is then raised so the wipe happens once per raise.
	/// </summary>
	static public void InitScores()
	{
		_continueCost = new HideInt(0);
		//on version update, clear all scores
		if (VERSION_UPDATE_COUNT > PlayerPrefs.GetInt("updateCount", 0)) 
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("updateCount", VERSION_UPDATE_COUNT);
		}
		_gems = new HideInt(PlayerPrefs.GetInt("gems", 0));
		_totalGems = new HideInt(PlayerPrefs.GetInt("totalGems", 0));
	}

	void Start()
	{
		// The instance is published before Lib and InitGame run, and Lib.Init must come before
		// InitGame.Go because Go reads Lib.inst.transitionCanvas.
		AssignInst(this);
		Lib lib = GetComponent<Lib>();
		Lib.Init(lib);

		InitGame.Go(Lib.inst.transitionCanvas);

		mouseHideCount = MOUSE_HIDE_DELAY;
		NewGame();
	}





	/** 
		Calls methods in a proper order to initialize GameController
	*/
	public void NewGame()
	{
		UnityEngine.Debug.Log("new game");
		AdsManager.instance.LoadAd();
		Recycler.DestroyChildren(anchor);
		Recycler.DestroyChildren(gameUI.tutorialHolder);
		
		// Loop calls NewGame whenever player is null, so the old player is killed before its
		// reference is dropped.
		if (player != null)
		{
			player.Kill(false);
			player = null;
		}
		Player.spawnCount++;
		Recycler.Init();


		
		anchor.transform.SetParent(transform);
		camPanEndAction = null;
		gfxs = new List<Gfx>();

		paused = false;
		// Restores the time scale that Reset and PauseGame set to zero.
		Time.timeScale = 1f;

		// Counters
		frameCount = 0;
		spriteCount = 0;
		
		IncentivizedAdListener.watchedAd = false;
		
		paused = false;
		// A new game also follows an ending whose movie scene could not be loaded.
		state = State.IDLE;
	

		// Scores
		UpdateScoreText();

		// Gems collected in the previous session are forgotten by giving each game a fresh
		// dictionary.
		Gem.tempCollect = new Dictionary<string, bool>();
		Achievements.InitSession(new string[]{Achievements.BATS, Achievements.SHOOTERS, Achievements.RUNNERS, Achievements.SWAP});

		//cam stuff
		camControl = new CameraControl(cam, false, false);
		Vector3 target = camControl.target;
		target.x = target.y = 0;


		// If trackB is playing, trackA starts at trackB's current playback time so the music keeps
		// its place; otherwise trackA starts from zero.
		float musSetTime = 0f;
		if (SoundManager.playing.ContainsKey("trackB"))
		{
			musSetTime = SoundManager.playing["trackB"].source.time;
			SoundManager.PlayMusic("trackA", 0.2f, true, musSetTime);
		}
		else
		{
			SoundManager.PlayMusic("trackA", 0f, true, 0f);
		}
		
		// The first chunk in the list is the default start. With debugging off, the saved
		// checkpoint name is used only if it names a chunk that is still in chunkList; otherwise
		// it is logged and the default is kept.
		Chunk startChunk = Map.chunkList[0];
		if (!debugging)
		{
			// respawn at saved checkpoint
			string cpChunk = PlayerPrefs.GetString("checkpoint", null);
			if (cpChunk != null)
			{
				if (Map.chunks.ContainsKey(cpChunk) && Map.chunkList.Contains(Map.chunks[cpChunk]))
				{
					startChunk = Map.chunks[cpChunk];
				}
				else
				{
					UnityEngine.Debug.Log("couldn't load checkpoint from chunk: " + cpChunk);
				}
			}
		}
		Player.checkpointChunk = startChunk;
			
		// The camera target is the start chunk's checkpoint offset by the chunk's position,
		// converted with Tile.ScreenVec; SkipPan jumps there instead of easing.
		target = Tile.ScreenVec(startChunk.checkpoint + startChunk.GetPos());
		camControl.setTarget(target, CameraControl.DEFAULT_INTERPOLATION);
		camControl.SkipPan();
		
		debugInfo.enabled = false;
		// The HUD hidden for the ending movie is back in every new game.
		gameUI.gameObject.SetActive(true);

		// Every new game starts from the level settings, as a reset already has them.
		foreach (Chunk c in Map.chunkList) c.Reset();
		// The map is built only after every chunk is reset, and CameraStart then snaps the camera
		// before ChunkCheck creates the first actors.
		map = new Map();

		CameraStart();
		map.ChunkCheck();
	}

	/**
		Main game logic loop
	*/
	void Update()
	{
		// The swipe plate is read every frame, even while paused. R resets and skips Loop. The
		// pause keys skip Loop only when no transition is running, and otherwise fall through to
		// it. The mute key also falls through.
		SwipePlate.inst.Read();
		//RESET
		if (Input.GetKeyDown(KeyCode.R))
		{
			Reset();
			return;
		}
		//MUTE SOUND
		else if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			SoundManager.ToggleSFX();
		}
		//PAUSE
		else if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
		{
			//if a transition is being triggered (coming from a menu), we don't want
			//game controller to pause, even though it is setup
			if (TransitionCanvas.current == null)
			{
				if (!paused) PauseGame();
				//when closing popUp threw back through escape key press
				else if (PopUp.activePopUp != null && PopUp.activePopUp.state == PopUp.State.OPEN)
				{
					PopUp.activePopUp.Close();
					UnPauseGame();
				}
				return;
			}
		}
		Loop();
	}

	/**
	Transition methods
	*/

	/**
		Pans the camera to the new target position, then runs the callback
	*/
	public void CameraPan(Vector3 target, int delay, UnityEngine.Events.UnityAction action, float facing = 1f, Tile.World world = Tile.World.A)
	{
		// The look offset is set to the walking offset for the given facing and world, so the pan
		// lands where the follow camera would settle.
		player.stats.cameraLook = new Vector2(player.stats.cameraWalk.x * CameraControl.SIZE.x * facing,
			player.stats.cameraWalk.y * CameraControl.SIZE.y * Tile.WORLD_SCALE[world]);
			
			
		player.turnCamClamp = 1f;
		
		Vector3 endDest = new Vector3(
			target.x + player.stats.cameraLook.x,
			target.y + player.stats.cameraLook.y,
			cam.transform.localPosition.z);

		// The destination is the target plus that look offset, moved into world space by the
		// anchor position, with x clamped by MapConstrainX and the camera's z kept.
		endDest += anchor.transform.position;
		endDest.x = camControl.MapConstrainX(endDest.x);
		
		camPanGfx = new EaseGfx(cam.gameObject, endDest, Easing.QuadEaseInOut, delay, EaseGfx.Transit.POSITION);
		camPanGfx.killMethod = Gfx.KillMethod.NONE;
		// The follow camera's target and real position are set to the pan end so that it resumes
		// from there. Loop plays camPanGfx until it goes inactive, then returns to IDLE and calls
		// the action.
		camControl.target = camControl.real = camPanGfx.dest;
		camPanEndAction = action;
		state = State.CAMERA_PAN;
	}

	/**
		Shift the world back toward the origin when the camera drifts too far
	*/
	void FixedUpdate()
	{
		
		// Recentring happens only in IDLE state with an active, idle player. Each axis is checked
		// on its own: if PROTECT_PHYS_DIST were 100 and the camera x were 130, offset.x would be
		// -100 and the camera would end at x 30.
		if (protectPhysicsUpdate && state == State.IDLE && player.active && player.state == Player.State.IDLE)
		{
			Vector3 cPos = camControl.cam.transform.position;
			if (cPos.x > Map.PROTECT_PHYS_DIST || cPos.x < -Map.PROTECT_PHYS_DIST || cPos.y > Map.PROTECT_PHYS_DIST || cPos.y < -Map.PROTECT_PHYS_DIST)
			{
				Vector3 offset = new Vector3(); 

				if (cPos.x > Map.PROTECT_PHYS_DIST)
				{
					offset.x = -Map.PROTECT_PHYS_DIST;
				}
				if (cPos.x < -Map.PROTECT_PHYS_DIST)
				{
					offset.x = Map.PROTECT_PHYS_DIST;
				}
				if (cPos.y > Map.PROTECT_PHYS_DIST)
				{
					offset.y = -Map.PROTECT_PHYS_DIST;
				}
				if (cPos.y < -Map.PROTECT_PHYS_DIST)
				{
					offset.y = Map.PROTECT_PHYS_DIST;
				}

				// Everything under the anchor, the player's move endpoints, the camera,
				// camControl's target and real position, and the map get the same offset, so their
				// relative positions stay unchanged.
				foreach (Transform t in anchor.transform)
				{
					t.position = t.position + offset;
				}

				player.startMove = player.startMove + offset;
				player.endMove = player.endMove + offset;

				cam.transform.position = cam.transform.position + offset;
				camControl.target = camControl.target + offset;
				camControl.real = camControl.real + offset;

				map.ProtectPhys(offset);

				tests++;		
			}
		}
	}

	/**
		Main class updater, GC has state, as well as player -> so GC honestly not needed
	*/
	void Loop()
	{
		// While paused, only the sound queue and the debug text update.
		if (!paused) 
		{
			if (player == null)
			{
				NewGame();
				return;
			}

			// Input is read only for an active player while no popup is open.
			if (player.active && PopUp.activePopUp == null) player.LoadInput();

			// Create actors and/or obstacles from chunks
			map.ChunkCheck();

			switch(state)
			{
				case State.IDLE:
					if (player.active) player.Main();
					else
					{
						// Reset returns at once, so this frame's gfx update and frame count are
						// skipped.
						endCount--;
						if (endCount == 0)
						{
							Reset();
							return;
						}
					}
					// Walking backwards lets RemoveAt drop inactive actors without skipping the
					// next one.
					for (var i = map.actors.Count-1; i > -1; i--)
					{
						var a = map.actors[i];
						if (a.active) a.Main();
						else map.actors.RemoveAt(i);
					}
					break;

				case State.CAMERA_PAN:
					if (camPanGfx.active)
					{
						camPanGfx.Main();
					}
					else
					{
						// State returns to IDLE before the callback, so a callback that starts
						// another pan keeps its CAMERA_PAN state.
						state = State.IDLE;
						if (camPanEndAction != null) camPanEndAction();
					}
					break;
					
				// Any direction input dismisses the checkpoint popup and returns to IDLE. The goto
				// then runs the IDLE case, so the player and actors still update on this frame.
				case State.CHECKPOINT_PROMPT:
					//wiggle
					player.LoadInput();
					if (player.dir != Tile.Dir.NONE)
					{
						if (PopUp.activePopUp != null) PopUp.activePopUp.ClickClosingButton();
						state = State.IDLE;
					}
					goto case State.IDLE;
			}
			
			UpdateGfx();
			frameCount++;
		}
		SoundManager.PlayQueue();

		// Debug Text
		debugInfo.text = "fps:" + FPS.value + ", w:" + Screen.width + " h:" + Screen.height + ", tiles:" + (CameraControl.SIZE * Map.INV_SCALE);
	}

	/** Update gfx based on camera */
	public void UpdateGfx()
	{
		// Inactive gfx are killed and removed; walking backwards keeps the indices valid.
		for (var i = gfxs.Count-1; i > -1; i--)
		{
			if (gfxs[i].active) gfxs[i].Main();
			else
			{
				gfxs[i].Kill(true);
				gfxs.RemoveAt(i);
			}
		}
		
		for (var i = map.anims.Count-1; i > -1; i--)
		{
			if (map.anims[i].active) map.anims[i].Main();
			else map.anims.RemoveAt(i);
		}
		
		Vector3 target = player.transform.position;
		Vector2 latestOffset = new Vector2();
		
		// This frame's starting interpolation is kept for setTarget, while the stored value eases
		// toward the default by at most 0.01 per frame.
		Vector2 camTweenLerpPrev = camControl.currentInterpolation;
		if (camControl.currentInterpolation != CameraControl.DEFAULT_INTERPOLATION)
		{
			camControl.currentInterpolation = Vector2.MoveTowards(camControl.currentInterpolation, CameraControl.DEFAULT_INTERPOLATION, .01f);
		}

		//If I add special effects on end, add them to else-if here
		if (state == State.CAMERA_PAN)
		{
		}
		else if (state == State.ENDING)
		{
			camControl.Main();
		}
		else
		{
			//I'm chasing all this -1 bullshit, but sometimes it'll be -1 * -1f and stuff :(		
			float camFacing = player.facing == Tile.Dir.RIGHT ? 1 : -1;
			camFacing *= player.turnCamClamp;

			float camSpeed = player.stats.cameraAdjustSpeed;

			//on floor
			if (player.stats.onFloor > 0) 
			{
				latestOffset = new Vector2(player.stats.cameraWalk.x * CameraControl.SIZE.x * camFacing,
					player.stats.cameraWalk.y * CameraControl.SIZE.y * Tile.WORLD_SCALE[player.world]);
				
				//everything
				camControl.currentInterpolation = Vector2.MoveTowards(camControl.currentInterpolation, new Vector2(.5f, .05f), .01f);
				
				// With turnStop set and no tutorial showing, the horizontal look is held at its
				// current value.
				if (player.stats.turnStop && gameUI.tutorialAnim == null)
				{
					latestOffset.x = player.stats.cameraLook.x;
				}
			}
			else if (player.state == Player.State.SWAP)
			{
				//due to lerp, it's kinda insignificant now, but is a pretty kindness for better swapping
				latestOffset = new Vector2(player.stats.cameraSwap.x * CameraControl.SIZE.x * camFacing, 0f);
			}
			else if (state == State.IDLE)
			{
				// Falling means moving toward the world's down. With a positive WORLD_SCALE a
				// negative y velocity counts as falling; with a negative scale a positive y
				// velocity does. Zero vertical velocity counts as jumping.
				bool falling = player.body.velocity.y != 0 && (player.body.velocity.y < 0) == (Tile.WORLD_SCALE[player.world] > 0);
				if (falling)
				{
					latestOffset = new Vector2(player.stats.cameraFall.x * CameraControl.SIZE.x * camFacing,
					player.stats.cameraFall.y * CameraControl.SIZE.y * Tile.WORLD_SCALE[player.world]);
				}
				else
				{
					latestOffset = new Vector2(player.stats.cameraJump.x * CameraControl.SIZE.x * camFacing,
					player.stats.cameraJump.y * CameraControl.SIZE.y * Tile.WORLD_SCALE[player.world]);
				}
			}
			
			//if tutorial on screen, look focus on tutorial switch
			if (gameUI.tutorialAnim != null)
			{
				latestOffset += new Vector2(
					gameUI.tutorialOffsets[gameUI.tutorialN].x * CameraControl.SIZE.x,
					gameUI.tutorialOffsets[gameUI.tutorialN].y * CameraControl.SIZE.y);
			}
			else if (camControl.pushY != 0)
			{
				float vOff = 0.4f;
				//switch from vert to top, less look up
				if (Tile.WORLD_SCALE[player.world] != camControl.pushY)
				{
					vOff = 0.2f;
				}
				latestOffset += new Vector2(0f, CameraControl.SIZE.y * vOff * camControl.pushY);
			}
			
			// The look offset moves toward the chosen offset by at most camSpeed per frame, so the
			// camera drifts instead of jumping.
			player.stats.cameraLook = Vector2.MoveTowards(player.stats.cameraLook, latestOffset, camSpeed);
			target += (Vector3)player.stats.cameraLook;
			
			camControl.setTarget(target, camTweenLerpPrev);
			camControl.Main();
		}
	}

	/** Snap the camera to its starting look position */
	public void CameraStart()
	{
		// Applies the same look offset as UpdateGfx, but at once, facing right, and without
		// easing.
		Vector3 camTarget = camControl.target;
		player.stats.cameraLook = new Vector2(player.stats.cameraWalk.x * CameraControl.SIZE.x,
			player.stats.cameraWalk.y * CameraControl.SIZE.y * Tile.WORLD_SCALE[player.world]);

		player.UpdateAreaSwitch();
		
		if (gameUI.tutorialAnim != null)
		{
			player.stats.cameraLook += new Vector2(
				gameUI.tutorialOffsets[gameUI.tutorialN].x * CameraControl.SIZE.x,
				gameUI.tutorialOffsets[gameUI.tutorialN].y * CameraControl.SIZE.y);
		}
		else if (camControl.pushY != 0)
		{
			float vOff = 0.4f;
			//switch from vert to top, less look up
			if (Tile.WORLD_SCALE[player.world] != camControl.pushY)
			{
				vOff = 0.2f;
			}
			player.stats.cameraLook += new Vector2(0f, CameraControl.SIZE.y * vOff * camControl.pushY);
		}

		camTarget.y = player.transform.position.y + player.stats.cameraLook.y;
		camTarget.x = player.transform.position.x + player.stats.cameraLook.x;
		camControl.setTarget(camTarget, CameraControl.DEFAULT_INTERPOLATION);
		camControl.SkipPan();
	}
	// Setup our death & end counter
	public void GameOver()
	{
		// Does nothing once the player is inactive; otherwise it arms the countdown that Loop uses
		// to reset.
		if (!player.active) return;
		endCount = DEATH_DELAY;
	}

	public void Reset(bool fromPopUp = false)
	{
		UnityEngine.Debug.Log("RESET");
		// Holding either Shift key during a reset sets Map.firstPlay.
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) Map.firstPlay = true;

		// Time stays frozen until NewGame sets the scale back to 1 after the slide transition.
		Time.timeScale = 0f;
		gfxs.Clear();
		map.anims.Clear();
		map.Reset();
		camPanEndAction = null;
		
		if (debugging) Map.PreprocessChunks();
		// An ad is shown on non-web platforms unless the reset came from a popup.
		if (InitGame.platform != InitGame.Platform.WEB && !fromPopUp)
		{
			AdsManager.instance.DisplayAd();
		}
		
		TransitionCanvas.ToMethod(delegate(){NewGame();}, TransitionCanvas.Mode.SLIDE);
	}

	public void QuitGame()
	{
		// Runs only when no transition is active. It restores the time scale, since a pause may
		// have zeroed it, and gives NewGame as the transition callback.
		if (TransitionCanvas.current == null)
		{
			Time.timeScale = 1f;
			TransitionCanvas.ToScene("Title", delegate(){NewGame();}, TransitionCanvas.Mode.SLIDE);
		}
	}

	public void EndGame()
	{
		if (TransitionCanvas.current == null)
		{
			Time.timeScale = 1f;
			// The movie scene reads segue to know which scene follows it.
			MovieUI.segue = "Title";
			TransitionCanvas.ToScene("Movie2", delegate () { NewGame(); }, TransitionCanvas.Mode.SLIDE);
		}
	}

	public void PauseGame(bool popup = true)
	{
		// Pauses only when there is no popup, or the popup is the revive or checkpoint-unlock one,
		// and no transition is running. It stops every Animator and the time scale, and shows the
		// pause popup unless popup is false.
		if (PopUp.activePopUp == null || PopUp.activePopUp.id == PopUp.ID.REVIVE || PopUp.activePopUp.id == PopUp.ID.CHECKPOINT_UNLOCK)
		{
			if (TransitionCanvas.current == null)
			{
				
				UnityEngine.Debug.Log("PAUSING GAME");
				paused = true;
				Animator[] anims = FindObjectsOfType<Animator>();
				for (int i = 0; i < anims.Length; i++)
				{
					anims[i].speed = 0f;
				}
				Time.timeScale = 0f;

				if (popup) PopUp.CreatePopUp(PopUp.ID.PAUSE, popUpHolder.transform);
			}
		}
	}

	/// <summary>
	/// Needs checkpointToUnlock to be set. Apart from calling Unlock, it restores the same state as
	/// DontUnlockCheckpoint.
	/// </summary>
	public void UnlockCheckpoint()
	{
		if (PopUp.activePopUp != null) PopUp.activePopUp.Close();
		checkpointToUnlock.Unlock();
		checkpointToUnlock = null;
		
		SoundManager.ResumeMusic();
		AudioListener.volume = 1f;
		state = State.IDLE;
		IncentivizedAdListener.watchedAd = false;
	}

	public void DontUnlockCheckpoint()
	{
		if (PopUp.activePopUp != null) PopUp.activePopUp.Close();
		checkpointToUnlock = null;
		state = State.IDLE;
		
		SoundManager.ResumeMusic();
		AudioListener.volume = 1f;
		IncentivizedAdListener.watchedAd = false;
	}

	void CantReturnToMenu()
	{
		state = State.IDLE;
		// Unpausing comes before Reset because UnPauseGame does nothing once Reset's transition is
		// running.
		UnPauseGame();
		Reset();
	}

	public void UnPauseGame()
	{
		// While a transition is running, animators and time stay frozen.
		if (TransitionCanvas.current == null)
		{
			UnityEngine.Debug.Log("UNPAUSE");
			Animator[] anims = FindObjectsOfType<Animator>();
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].speed = 1f;
			}
			paused = false;
			Time.timeScale = 1f;
		}
	}

	public void CheckpointSelect()
	{
		PopUp.CreatePopUp(PopUp.ID.CHECKPOINT_SELECT, popUpHolder.transform);
	}

	/** Extra OnScreen Check */
	public bool OnScreen(Vector3 v, float border = 0f)
	{
		return OnScreen(v.x, v.y, border);
	}

	/// <summary>
	/// The enemy type is matched by substring, checking Runner, then Bat, then Shooter. An
	/// achievement unlocks only when SessionTrack returns exactly 10.
	/// </summary>
	public void AchievementKill(Tile target)
	{
		//how many times we need to kill a certain type of enemy to unlock
		int threshold = 10;

		if (target.id.Contains("Runner"))
		{
			if (Achievements.SessionTrack(Achievements.RUNNERS) == threshold) Achievements.Unlock(Achievements.ID.RUNNERS);

		}
		else if (target.id.Contains("Bat"))
		{
			if (Achievements.SessionTrack(Achievements.BATS) == threshold) Achievements.Unlock(Achievements.ID.BATS);
		}
		else if (target.id.Contains("Shooter"))
		{
			if (Achievements.SessionTrack(Achievements.SHOOTERS) == threshold) Achievements.Unlock(Achievements.ID.SHOOTERS);
		}
	}

	/** Is this point on the camera? */
	public bool OnScreen(float x, float y, float border = 0f)
	{
		Transform ctf = cam.transform;
		// Tests a box around the camera's local position, widened by border on every side; the
		// left and bottom edges are included and the right and top edges are not.
		return x >=  ctf.localPosition.x - (CameraControl.HALF_WIDTH + border) &&
				x < ctf.localPosition.x + (CameraControl.HALF_WIDTH + border) &&
				y >= ctf.localPosition.y - (CameraControl.HALF_HEIGHT + border) &&
				y < ctf.localPosition.y + (CameraControl.HALF_HEIGHT + border);
	}

	/// <summary>
	/// Reading or setting gems needs InitScores to have run, and the setter also needs inst.
	/// </summary>
	public static int gems
	{
		get
		{
			return _gems.n;
		}
		set
		{
			// Add to total count but make sure to unlock achievements
			if (value > _gems.n)
			{
				// Only increases add to the saved total: going from 10 to 13 adds 3, while
				// lowering gems leaves the total alone. The else-if chain unlocks at most one
				// achievement per set.
				_totalGems.n += (value - _gems.n);
				PlayerPrefs.SetInt("totalGems", _totalGems.n);

				// Check for different achievements
				if (_totalGems.n == Map.totalGems) Achievements.Unlock(Achievements.ID.ALL_GEMS);
				else if (_totalGems.n >= 50) Achievements.Unlock(Achievements.ID.GEMS_50);
				else if (_totalGems.n >= 25) Achievements.Unlock(Achievements.ID.GEMS_25);
			}

			// Set current number of collect gems
			_gems.n = value;
			PlayerPrefs.SetInt("gems", _gems.n);

			if (inst.gameUI != null && inst.gameUI.gemScoreUI != null)
			{
				inst.gameUI.gemScoreUI.value = _gems.n;	
			}
		}
	}
	
	/// <summary>
	/// Uses this controller's own gemScoreUI, while the gems setter updates gameUI.gemScoreUI.
	/// </summary>
	public void UpdateScoreText() {
		gemScoreUI.value = _gems.n;
	}

	void UpdateMouseHide()
	{
		var dx = Input.GetAxis("Mouse X");
		var dy = Input.GetAxis("Mouse Y");

		// The cursor is hidden after MOUSE_HIDE_DELAY calls with no mouse movement and shown again
		// on the first movement.
		if (dx == 0  && dy == 0) 
		{
			if (mouseHideCount > 0) 
			{
				mouseHideCount--;
			}
			else if (Cursor.visible)
			{
				Cursor.visible = false;
			}
		}
		else
		{
			mouseHideCount = MOUSE_HIDE_DELAY;
			if (!Cursor.visible)
			{
				Cursor.visible = true;
			}
		}
	}

	public SpriteRenderer Mark(Vector3 v, string name = "m") 
	{
		// The marker is parented to the anchor, so FixedUpdate shifts it with the rest of the
		// world.
		return Recycler.Get(v, Lib.inst.marker, "fx", name, anchor.transform);
	}

	public static void SetRenderersEnabled(GameObject obj, bool value)
	{
		var renderers = obj.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = value;
		}
	}

	public static void TrackGameEvents(string id)
	{
		switch(id)
		{
			case "Main":
				GameServices.TrackScreenView("Enter Game At:" + Player.GetCheckpoint().index);
				break;
			case "Death":
				GameServices.TrackScreenView("Died At:" + Player.GetCheckpoint().index);
				break;
			case "Gems":
				// Totals are grouped in fives: a total of 12 gives index 2 and the label 10-14,
				// while a total of 3 gives index 0, which is shown as 1-4. The log line prints
				// this label in place of the id.
				int group = 5;
				int index = _totalGems.n / group;
				int start = index < 1 ? 1 : index * group;
				int end = (index + 1) * group - 1;
				id = "Total Gems: " + start + "-" + end;
				GameServices.TrackScreenView(id);
				break;
		}
		UnityEngine.Debug.Log(id);
	}

	/** using percentages to determine ordered ints - can go more than total */
	public static int[] Allocate(int total, float[] ratios)
	{
		int[] r = new int[ratios.Length];
		float rTotal = 0f;
		for (int i = 0; i < ratios.Length; i++)
		{
			rTotal += ratios[i];
		}
		for (int i = 0; i < r.Length; i++)
		{
			int round = Mathf.RoundToInt(ratios[i] / rTotal * total);
			r[i] = round;
			rTotal -= ratios[i];
			total -= round;
		}
		return r;
	}
}
