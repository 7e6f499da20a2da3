using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on a fresh engine with the game's statics as a new process
/// has them and a fresh saved-data file, then drives it by frames and keys.
/// </summary>
public static class Play {
	public static GameController gc;
	public static string prefs;

	public static GameController Start(GameScene.Levels levels = GameScene.Levels.Release,
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string keepPrefs = null) {
		InitGame.initialized = false;
		typeof(SoundManager).GetField("initialised", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Map.physOffset = Vector3.zero;
		GameController.protectPhysicsUpdate = false;
		GameServices.Reset();
		prefs = keepPrefs ?? Path.Combine(Path.GetTempPath(), "test-prefs-" + Guid.NewGuid() + ".txt");
		gc = GameScene.Build(levels, platform, prefs);
		Engine.ThrowScriptExceptions = true;
		Engine.Frame();
		return gc;
	}

	public static Player player { get { return gc.player; } }

	public static void Frames(int n) {
		Engine.Frames(n);
	}

	public static void Hold(KeyCode key, int frames) {
		Engine.SetKey(key, true);
		Engine.Frames(frames);
		Engine.SetKey(key, false);
	}

	public static void Press(KeyCode key) {
		Engine.PressKey(key);
		Engine.Frame();
	}

	/// <summary>
	/// Runs frames until the condition holds, at most max; true when it held.
	/// </summary>
	public static bool Until(Func<bool> condition, int max = 600) {
		for (int i = 0; i < max; i++) {
			if (condition()) {
				return true;
			}
			Engine.Frame();
		}
		return condition();
	}

	/// <summary>
	/// The map tile the runner's body is in, as the start's status line shows it.
	/// </summary>
	public static Pos Tile {
		get { return global::Tile.PosVec(player.transform.localPosition + new Vector3(0, 8f * global::Tile.WORLD_SCALE[player.world])); }
	}

	/// <summary>
	/// Puts the runner in world A standing on the floor line below map tile (x, y).
	/// </summary>
	public static void Place(int x, int y) {
		player.transform.localPosition = global::Tile.ScreenVec(new Pos(x, y)) + new Vector3(0, -8);
		player.body.velocity = Vector2.zero;
		gc.CameraStart();
		gc.map.ChunkCheck();
		gc.map.ChunkCheck();
	}

	/// <summary>
	/// The first live tile with the level name.
	/// </summary>
	public static T Find<T>(string id) where T : global::Tile {
		return (T)gc.map.allTiles.Find(t => t.id == id && t.active);
	}

	public static Chunk Chunk(string name) {
		return Map.chunks[name];
	}
}
