// Stand-in for the Unity engine's Shader: a named shader; Find gives one per name.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Shader : Object {
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		public static Shader Find(string name) {
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}
}
