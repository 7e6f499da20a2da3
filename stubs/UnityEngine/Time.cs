// Stand-in for the Unity engine's Time: a fixed frame time (1/30 s by default) scaled by timeScale;
// inside FixedUpdate deltaTime and time give the fixed step values.
namespace UnityEngine {
	public static class Time {
		internal static double timeD, unscaledTimeD, fixedTimeD;
		internal static bool inFixedStep;
		internal static float frameTime = 1f / 30f;
		static float scale = 1f;
		static float fixedDt = 1f / 30f;

		public static float time { get { return (float)(inFixedStep ? fixedTimeD : timeD); } }
		public static float deltaTime { get { return inFixedStep ? fixedDt : frameTime * scale; } }
		public static float fixedDeltaTime { get { return fixedDt; } set { fixedDt = value > 0f ? value : 0.0001f; } }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

		internal static void Reset() {
			timeD = unscaledTimeD = fixedTimeD = 0;
			inFixedStep = false;
			frameTime = fixedDt = 1f / 30f;
			scale = 1f;
			maximumDeltaTime = 1f / 3f;
			frameCount = 0;
		}
	}
}
