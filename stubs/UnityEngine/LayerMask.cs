// Stand-in for the Unity engine's LayerMask: a layer bit mask, with layer names that the host registers.
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		int mask;

		internal static Dictionary<string, int> names;

		static LayerMask() { ResetNames(); }

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

		public static int NameToLayer(string name) {
			int layer;
			return name != null && names.TryGetValue(name, out layer) ? layer : -1;
		}

		internal static void ResetNames() {
			names = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
		}
	}
}
