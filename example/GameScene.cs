using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game scene: what the scene file and the project settings hold in the
/// editor, built in code on the engine stand-in. The art is blank placeholder sprites. Build
/// returns the GameController; its Start, and the game, run from the first frame on.
/// </summary>
public static class GameScene {
	public enum Levels { Release, Folder, Test }

	// Layers, as the project's settings name them.
	public const int TILE_A = 8, TILE_B = 9, TILE_C = 10, FLOOR_A = 11, FLOOR_B = 12, LEDGE_A = 13, LEDGE_B = 14,
		PLAYER_A = 15, PLAYER_B = 16, PLAYER_SWAP = 17, DETECTOR = 18, MONSTER = 19;

	static Sprite blank;
	static SpriteList digits;

	/// <summary>
	/// The folder that holds Resources/ and levels/: the working directory or one above it, or
	/// one above the program.
	/// </summary>
	public static string Root {
		get {
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
					if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Levels"))) {
						return d.FullName;
					}
				}
			}
			throw new DirectoryNotFoundException("no Resources/Levels above " + Directory.GetCurrentDirectory());
		}
	}

	public static GameController Build(Levels levels, RuntimePlatform platform, string prefsPath) {
		Engine.Reset();
		string resources = Path.Combine(Root, "Resources");
		Engine.ResourcesPath = resources;
		// Application.dataPath + "/../levels/" is the editor's level folder.
		Engine.DataPath = resources;
		Engine.PlayerPrefsPath = prefsPath;
		Engine.Platform = platform;
		Engine.SceneName = "Game";
		Engine.SetLayerName(PLAYER_SWAP, "PlayerSwap");
		Physics2D.gravity = new Vector2(0, -900);

		blank = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 1);
		blank.name = "blank";
		Sprite digit = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 1);
		digits = new SpriteList();
		digits.list = new Sprite[] { digit, digit, digit, digit, digit, digit, digit, digit, digit, digit };

		GameObject camObj = new GameObject("Main Camera");
		camObj.tag = "MainCamera";
		camObj.transform.position = new Vector3(0, 0, -10);
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;

		Transform anchor = new GameObject("anchor").transform;
		Transform pool = new GameObject("pool").transform;

		GameObject gcObj = new GameObject("GameController");
		gcObj.SetActive(false);
		Lib lib = gcObj.AddComponent<Lib>();
		FillLib(lib);
		gcObj.AddComponent<FPS>();
		Recycler recycler = gcObj.AddComponent<Recycler>();
		recycler.poolAnchor = pool;
		recycler.defaultAnchor = anchor;

		GameObject hud = new GameObject("HUD");
		hud.AddComponent<Canvas>();
		GameUI ui = hud.AddComponent<GameUI>();
		ui.gemScoreUI = Score(hud.transform, "gems");
		ui.noPlayer = Child(hud.transform, "noPlayer");
		ui.noPlayer.SetActive(false);
		ui.tutorialHolder = Child(hud.transform, "tutorials").transform;

		GameController gc = gcObj.AddComponent<GameController>();
		gc.debugging = levels == Levels.Test;
		gc.chunkListTest = levels == Levels.Folder;
		gc.cam = cam;
		gc.anchor = anchor;
		gc.gameUI = ui;
		gc.gemScoreUI = ui.gemScoreUI;
		// Pop-ups stay on screen when the HUD hides.
		gc.popUpHolder = new GameObject("popUps");
		gc.backTintHolder = Child(hud.transform, "backTint");
		gc.debugCanvas = Child(hud.transform, "debug");
		gc.debugInfo = gc.debugCanvas.AddComponent<Text>();

		GameObject adsObj = new GameObject("AdsManager");
		adsObj.SetActive(false);
		adsObj.AddComponent<AdsManager>().adsConfigURL = "file://" + Path.Combine(resources, "admob_config.xml");
		adsObj.SetActive(true);

		new GameObject("SwipePlate").AddComponent<SwipePlate>();

		gcObj.SetActive(true);
		return gc;
	}

	/// <summary>
	/// Blank art for every sprite field, the prefabs with the components and colliders the code
	/// looks up, and the layer masks.
	/// </summary>
	static void FillLib(Lib lib) {
		foreach (FieldInfo f in typeof(Lib).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.FieldType == typeof(Sprite)) {
				f.SetValue(lib, blank);
			} else if (f.FieldType == typeof(List<Sprite>)) {
				f.SetValue(lib, new List<Sprite>() { blank });
			}
		}
		lib.checkpointNums = digits;

		lib.playerFab = PlayerFab();
		lib.batAFab = Fab("BatA", MONSTER, 12, 12, 0, false);
		lib.batBFab = Fab("BatB", MONSTER, 12, 12, 0, false);
		// Shooters, like bats, stay clear of the floor line that a runner of the other world touches.
		lib.shooterAFab = Fab("ShooterA", MONSTER, 12, 12, 0, false);
		lib.shooterBFab = Fab("ShooterB", MONSTER, 12, 12, 0, false);
		lib.checkpointFab = Fab("Checkpoint", DETECTOR, 16, 32, 8, true);
		lib.spikeAFab = Fab("SpikeA", DETECTOR, 16, 8, -4, true);
		lib.spikeBFab = Fab("SpikeB", DETECTOR, 16, 8, 4, true);
		lib.stopPoleAFab = Fab("StopPoleA", DETECTOR, 8, 32, 8, true);
		lib.stopPoleBFab = Fab("StopPoleB", DETECTOR, 8, 32, -8, true);
		lib.switchAFab = Fab("SwitchA", DETECTOR, 16, 8, -4, true);
		lib.switchBFab = Fab("SwitchB", DETECTOR, 16, 8, 4, true);
		// A door's barrier is its taller box, six tiles from the floor line; the housing sits where
		// the barrier folds to.
		lib.doorAFab = Fab("DoorA", TILE_A, 16, 96, -72, false);
		Box(lib.doorAFab, 16, 32, -8, false);
		lib.doorBFab = Fab("DoorB", TILE_B, 16, 96, -40, false);
		Box(lib.doorBFab, 16, 32, -104, false);
		lib.endCannonFab = Fab("EndCannon", DETECTOR, 0, 0, 0, true);
		Circle(lib.endCannonFab, 16, 0, 0, true);
		lib.endCannonAnimFab = EndCannonAnimFab();
		lib.pipesA = Pipes("PipeA", 5);
		lib.pipesB = Pipes("PipeB", -5);

		lib.popUpPause = PopUpFab("popUpPause", "closeButton", "quitButton", "restartButton");
		lib.popUpRevive = PopUpFab("popUpRevive", "closeButton", "checkpointSelectButton");
		lib.popUpCheckpointUnlock = PopUpFab("popUpCheckpointUnlock", "closeButton", "unlockButton");
		ContinueGemButton gemButton = lib.popUpCheckpointUnlock.GetComponent<PopUp>().unlockButton.gameObject.AddComponent<ContinueGemButton>();
		gemButton.num = Score(gemButton.transform, "cost");
		gemButton.disabledFonts = new SpriteList[] { digits };
		lib.popUpCheckpointSelect = PopUpFab("popUpCheckpointSelect", "closeButton", "checkpointButton");
		PopUp select = lib.popUpCheckpointSelect.GetComponent<PopUp>();
		Score(select.checkpointButton.transform, "number");
		select.checkpointButtonStep = new Vector3(0, -24);
		lib.transitionCanvas = TransitionFab();

		lib.tileAMask = 1 << TILE_A;
		lib.tileBMask = 1 << TILE_B;
		lib.tileCMask = 1 << TILE_C;
		lib.floorAMask = 1 << FLOOR_A;
		lib.floorBMask = 1 << FLOOR_B;
		lib.ledgeAMask = 1 << LEDGE_A;
		lib.ledgeBMask = 1 << LEDGE_B;
		lib.playerAMask = 1 << PLAYER_A;
		lib.playerBMask = 1 << PLAYER_B;
		// A swap from one world is blocked by the other world's tiles below the floor line.
		lib.swapBlockAMask = 1 << TILE_B;
		lib.swapBlockBMask = 1 << TILE_A;
		lib.tileLedgeFloorAMask = (1 << TILE_A) | (1 << LEDGE_A) | (1 << FLOOR_A) | (1 << TILE_C);
		lib.tileLedgeFloorBMask = (1 << TILE_B) | (1 << LEDGE_B) | (1 << FLOOR_B) | (1 << TILE_C);
		lib.bumpAMask = (1 << TILE_A) | (1 << FLOOR_A) | (1 << TILE_C);
		lib.bumpBMask = (1 << TILE_B) | (1 << FLOOR_B) | (1 << TILE_C);
		lib.detectorMask = 1 << DETECTOR;
		lib.allMonsterMask = 1 << MONSTER;
	}

	/// <summary>
	/// The runner: its pivot at its feet, a body box above two wheels, a rigid body and the stop
	/// arrows. The wheels sit close, so the hip probes two wheel radii outside them fit in a one
	/// tile pit.
	/// </summary>
	static GameObject PlayerFab() {
		GameObject go = Fab("Player", PLAYER_A, 12, 20, 10, false);
		PlayerStats stats = go.AddComponent<PlayerStats>();
		stats.bodyBox = go.GetComponent<BoxCollider2D>();
		stats.leftWheel = Circle(go, 3, -1, 3, false);
		stats.rightWheel = Circle(go, 3, 1, 3, false);
		stats.rigidBody = go.AddComponent<Rigidbody2D>();
		stats.rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
		stats.arrows = Engine.NewPrefab("arrows", go.transform).AddComponent<SpriteRenderer>();
		return go;
	}

	// Pipe pieces fill two by two tiles; the entrances, 7 and 8, pull the runner in with a sensor
	// that reaches past the piece's sides and stays on its own world's side of the floor line.
	static List<GameObject> Pipes(string name, float sensorY) {
		List<GameObject> pipes = new List<GameObject>();
		for (int i = 1; i <= 10; i++) {
			GameObject go = Fab(name + i, TILE_C, 32, 32, 0, false);
			if (i == 7 || i == 8) {
				Circle(go, 20, 0, sensorY, true);
			}
			pipes.Add(go);
		}
		return pipes;
	}

	static GameObject EndCannonAnimFab() {
		GameObject go = Engine.NewPrefab("EndCannonAnim");
		GameObject movie = Engine.NewPrefab("movie", go.transform);
		movie.AddComponent<GAFMovieClip>().frameCount = 60;
		GAFHandler handler = movie.AddComponent<GAFHandler>();
		handler.soundFrames = new List<int>() { 30 };
		handler.soundNames = new List<string>() { "end-cannon-fire" };
		return go;
	}

	static GameObject PopUpFab(string name, params string[] buttons) {
		GameObject go = Engine.NewPrefab(name);
		PopUp popUp = go.AddComponent<PopUp>();
		foreach (string b in buttons) {
			GameObject button = Engine.NewPrefab(b, go.transform);
			button.AddComponent<Image>().sprite = blank;
			typeof(PopUp).GetField(b).SetValue(popUp, button.AddComponent<Button>());
		}
		return go;
	}

	static GameObject TransitionFab() {
		GameObject go = Engine.NewPrefab("TransitionCanvas");
		TransitionCanvas t = go.AddComponent<TransitionCanvas>();
		t.background = Engine.NewPrefab("background", go.transform).AddComponent<Image>();
		t.words = Engine.NewPrefab("words", go.transform).AddComponent<Image>();
		t.loading = Engine.NewPrefab("loading", go.transform).AddComponent<Image>();
		t.whiteFill = blank;
		return go;
	}

	static GameObject Fab(string name, int layer, float w, float h, float y, bool trigger) {
		GameObject go = Engine.NewPrefab(name);
		go.layer = layer;
		go.AddComponent<SpriteRenderer>().sprite = blank;
		if (w > 0) {
			Box(go, w, h, y, trigger);
		}
		return go;
	}

	static BoxCollider2D Box(GameObject go, float w, float h, float y, bool trigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.offset = new Vector2(0, y);
		box.isTrigger = trigger;
		return box;
	}

	static CircleCollider2D Circle(GameObject go, float r, float x, float y, bool trigger) {
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.radius = r;
		circle.offset = new Vector2(x, y);
		circle.isTrigger = trigger;
		return circle;
	}

	static ScoreUI Score(Transform parent, string name) {
		ScoreUI score = Child(parent, name).AddComponent<ScoreUI>();
		score.spriteLists = new SpriteList[] { digits };
		return score;
	}

	// A child that is a prefab's when the parent is one.
	static GameObject Child(Transform parent, string name) {
		if (Engine.IsPrefab(parent.gameObject)) {
			return Engine.NewPrefab(name, parent);
		}
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}
}
