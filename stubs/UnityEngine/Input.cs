// Stand-in for the Unity engine's Input: keys, axes and mouse as the host sets them through Engine.
// "Down" and "up" states are worked out once per frame from what the host set before that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> taps = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axisOverrides = new Dictionary<string, float>();
		internal static Vector3 mouse;
		internal static bool[] mouseHeld = new bool[3];
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Vector3 prevMouse, mouseDelta;

		internal static void Reset() {
			held.Clear(); taps.Clear(); axisOverrides.Clear(); now.Clear(); prev.Clear(); down.Clear(); up.Clear();
			mouse = prevMouse = mouseDelta = Vector3.zero;
			mouseHeld = new bool[3];
		}

		internal static void BeginFrame() {
			now = new HashSet<KeyCode>(held);
			now.UnionWith(taps);
			taps.Clear();
			for (int i = 0; i < 3; i++) if (mouseHeld[i]) now.Add(KeyCode.Mouse0 + i);
			down = new HashSet<KeyCode>(now);
			down.ExceptWith(prev);
			up = new HashSet<KeyCode>(prev);
			up.ExceptWith(now);
			prev = now;
			mouseDelta = mouse - prevMouse;
			prevMouse = mouse;
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetMouseButton(int button) { return now.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return mouse; } }


		// No smoothing: GetAxis gives the same value as GetAxisRaw.
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName) {
			float v;
			if (axisOverrides.TryGetValue(axisName, out v)) return v;
			switch (axisName) {
				case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
				// Mouse X and Y give the raw pointer delta here; Unity scales it by the axis
				// sensitivity set in the project.
				case "Mouse X": return mouseDelta.x;
				case "Mouse Y": return mouseDelta.y;
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		static float Pair(KeyCode a, KeyCode b) { return now.Contains(a) || now.Contains(b) ? 1f : 0f; }
	}
}
