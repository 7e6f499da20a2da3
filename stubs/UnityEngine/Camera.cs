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
		float camDepth;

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
		public float depth { get { return camDepth; } set { camDepth = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Matrix4x4 projectionMatrix { get { return Matrix4x4.identity; } set { } }

		public void Render() { }

		// Orthographic mapping between screen pixels and world units around the camera's position.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float unit = 2f * size / Screen.height;
			Vector3 c = go.tr.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			float unit = 2f * size / Screen.height;
			Vector3 c = go.tr.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}
	}
}
