// Stand-in for the Unity engine's Shader: a named shader (Find gives one per name) and property ids.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Shader : Object {
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static Dictionary<string, int> ids = new Dictionary<string, int>();

		Shader() { }

		public static Shader Find(string name) {
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID(string name) {
			int id;
			if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}
}
