// Stand-in for the Unity engine's plain asset types: TextAsset (file text), AudioClip (a name and a
// length; placeholder files are not decoded) and Font (a name).
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] data;

		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class AudioClip : Object {
		internal float seconds;

		internal AudioClip(string name, float length) { this.name = name; seconds = length; }

		public float length { get { return seconds; } }
	}

	public class Font : Object {
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
