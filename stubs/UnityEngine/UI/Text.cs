// Stand-in for the Unity engine's UI Text: the string, font and size (values only; nothing is drawn).
namespace UnityEngine.UI {
	public class Text : Graphic {
		string str = "";
		Font f;
		int size = 14;

		public virtual string text { get { return str; } set { str = value ?? ""; } }
		public Font font { get { return f; } set { f = value; } }
		public int fontSize { get { return size; } set { size = value; } }
	}
}
