// Stand-in for the Unity engine's Material: a shader and the float properties set on it.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		Dictionary<int, float> floats = new Dictionary<int, float>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

		public Shader shader { get; set; }

		public void SetFloat(int nameID, float value) { floats[nameID] = value; }
		public float GetFloat(int nameID) { float v; return floats.TryGetValue(nameID, out v) ? v : 0f; }
		public bool SetPass(int pass) { return true; }
	}
}
