// Stand-in for the Unity engine's SceneManager: scenes are builders the host registers by name.
// Loading (at the end of the frame) destroys the scene objects not kept by DontDestroyOnLoad, then
// runs the builder of the new scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		internal string sceneName;

		public string name { get { return sceneName; } }
	}

	public static class SceneManager {
		internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string active = "";
		static string pending;
		static AsyncOperation pendingOp;

		internal static void Reset() { builders.Clear(); active = ""; pending = null; pendingOp = null; }

		public static Scene GetActiveScene() { return new Scene { sceneName = active }; }

		public static void LoadScene(string sceneName) { Request(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Request(sceneName); }

		static AsyncOperation Request(string sceneName) {
			if (sceneName == null || !builders.ContainsKey(sceneName)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pending = sceneName;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		internal static void LoadPending() {
			if (pending == null) return;
			string n = pending;
			AsyncOperation op = pendingOp;
			pending = null;
			pendingOp = null;
			LoadNow(n);
			op.done = true;
		}

		internal static void LoadNow(string sceneName) {
			foreach (GameObject go in Runtime.objects.ToArray()) {
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroy && !go.isAsset) Runtime.DestroyNow(go);
			}
			Runtime.Compact();
			active = sceneName;
			Action build;
			if (builders.TryGetValue(sceneName, out build) && build != null) build();
		}
	}
}
