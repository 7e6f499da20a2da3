// Host-facing side of the Unity engine stand-in (not a Unity API): the frame step, a fresh start,
// prefab objects outside the scene, input, scenes, folders and settings. The host drives everything
// through this class.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		// Debug.Log and LogWarning print to standard output when true (default false).
		public static bool PrintLog;
		// Errors and script exceptions, as logged (they are also written to standard error).
		public static readonly List<string> Errors = new List<string>();
		// When true, an exception thrown by a script message propagates to the host instead of being logged.
		public static bool ThrowScriptExceptions;
		// Every Play and PlayOneShot of every AudioSource, in order.
		public static readonly List<AudioPlay> SoundLog = new List<AudioPlay>();

		// ---- frame ----

		// One frame: input states, time, pending Starts, fixed steps (FixedUpdate, physics and its
		// messages), Update, coroutines, Invokes, LateUpdate, deferred destroys and scene loads.
		public static void Frame() {
			Input.BeginFrame();
			Time.frameCount++;
			Time.unscaledTimeD += Time.frameTime;
			Time.timeD += (double)Time.frameTime * Time.timeScale;
			Runtime.RunStarts();
			double fdt = Time.fixedDeltaTime;
			int max = Math.Max(1, (int)Math.Ceiling(Time.maximumDeltaTime / fdt - 1e-6));
			int steps = 0;
			while (Time.fixedTimeD + fdt <= Time.timeD + 1e-7) {
				if (steps++ >= max) { Time.fixedTimeD = Time.timeD; break; }
				Time.fixedTimeD += fdt;
				Time.inFixedStep = true;
				try {
					Runtime.CallAll(i => i.fixedUpdate);
					PhysicsStep.Step((float)fdt);
				} finally {
					Time.inFixedStep = false;
				}
			}
			Runtime.CallAll(i => i.update);
			Runtime.StepCoroutines();
			Runtime.RunInvokes();
			Runtime.CallAll(i => i.lateUpdate);
			Runtime.EndOfFrameDestroys();
			SceneManager.LoadPending();
			Runtime.Compact();
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		// Unscaled duration of one frame in seconds (default 1/30).

		// Destroys every object (OnDisable/OnDestroy run, their exceptions are only logged) and returns
		// the whole stand-in to its starting state: time, input, physics settings and layer matrix,
		// PlayerPrefs (cache and path), Resources (cache and folder), scenes, platform, dataPath, screen,
		// layer names, logs and flags.
		public static void Reset() {
			ThrowScriptExceptions = false;
			foreach (GameObject go in Runtime.objects.ToArray()) {
				if (!go.destroyed && go.transform.parent == null) Runtime.DestroyNow(go);
			}
			Runtime.Clear();
			PhysicsStep.Reset();
			Physics2D.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			SceneManager.Reset();
			Application.Reset();
			LayerMask.ResetNames();
			Screen.w = 1136;
			Screen.h = 640;
			Cursor.visible = true;
			QualitySettings.vSyncCount = 1;
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			RenderTexture.active = null;
			Errors.Clear();
			SoundLog.Clear();
			PrintLog = false;
		}

		// ---- prefabs ----

		// A GameObject that is an asset, not part of the scene: it and its children get no Awake,
		// Update or physics and are not found by FindObjectsOfType. Build it (children made with
		// NewPrefab(name, parent) or parented under it before they get components), then Instantiate it.
		public static GameObject NewPrefab(string name, Transform parent = null) {
			GameObject go = new GameObject(name, false, true, false);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static bool IsPrefab(GameObject go) { return go != null && go.Root.isAsset; }

		// ---- input ----

		public static void SetKey(KeyCode key, bool down) { if (down) Input.held.Add(key); else Input.held.Remove(key); }
		// The key is held during the next frame only (down that frame, up the frame after).
		public static void PressKey(KeyCode key) { Input.taps.Add(key); }
		public static void SetMousePosition(Vector3 position) { Input.mouse = position; }
		public static void SetMouseButton(int button, bool down) { Input.mouseHeld[button] = down; }

		// ---- scenes ----

		// A scene the game may load by name (SceneManager.LoadScene, CanStreamedLevelBeLoaded).
		public static void RegisterScene(string name, Action builder) { SceneManager.builders[name] = builder; }
		// Loads a registered scene at once (scene objects destroyed, builder run); the next frame starts it.
		public static void LoadScene(string name) { SceneManager.LoadNow(name); }
		// The name SceneManager.GetActiveScene() reports.
		public static string SceneName { get { return SceneManager.active; } set { SceneManager.active = value ?? ""; } }

		// ---- settings ----

		// Folder Resources.Load reads (default "Resources" in the working directory).
		public static string ResourcesPath { get { return Resources.root; } set { Resources.Reset(value); } }
		// Pixels per unit of sprites made from Resources images (default 1).
		// File PlayerPrefs are kept in (null: memory only); it is read on first use after this is set.
		public static string PlayerPrefsPath { get { return PlayerPrefs.path; } set { PlayerPrefs.path = value; PlayerPrefs.Forget(); } }
		public static RuntimePlatform Platform { get { return Application.currentPlatform; } set { Application.currentPlatform = value; } }
		// Application.dataPath (default the working directory).
		public static string DataPath { get { return Application.dataPath; } set { Application.data = value; } }
		// Makes LayerMask.NameToLayer(name) give layer.
		public static void SetLayerName(int layer, string name) { LayerMask.names[name] = layer; }

		// Clicks a button as a pointer would: its listeners run if it is interactable and active.
		public static bool Click(UI.Button button) {
			if (button == null || !button.interactable || !button.isActiveAndEnabled) return false;
			button.onClick.Invoke();
			return true;
		}
	}
}
