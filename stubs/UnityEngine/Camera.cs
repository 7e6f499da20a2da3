// Stand-in for the Unity engine's Camera: view settings held as values; Render draws nothing. main is
// the first enabled camera tagged "MainCamera" on an active object, else the first such camera.
namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		bool ortho;
		float size = 5f;
		Rect viewRect = new Rect(0, 0, 1, 1);
		int mask = -1;
		Color bg = new Color(0.19f, 0.3f, 0.47f, 0f);
		CameraClearFlags clear = CameraClearFlags.Skybox;
		RenderTexture target;

		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera c in Runtime.cameras) {
					if (c.destroyed || !c.enabled || !c.go.IsLive) continue;
					if (c.go.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public bool orthographic { get { return ortho; } set { ortho = value; } }
		public float orthographicSize { get { return size; } set { size = value; } }
		public Rect rect { get { return viewRect; } set { viewRect = value; } }
		public int cullingMask { get { return mask; } set { mask = value; } }
		public Color backgroundColor { get { return bg; } set { bg = value; } }
		public CameraClearFlags clearFlags { get { return clear; } set { clear = value; } }
		public RenderTexture targetTexture { get { return target; } set { target = value; } }
		public Matrix4x4 projectionMatrix { get { return Matrix4x4.identity; } set { } }

		public void Render() { }
	}
}
