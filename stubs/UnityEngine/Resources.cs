// Stand-in for the Unity engine's Resources: assets read from a folder the host sets (default
// "Resources" in the working directory), by path without extension. Text files give TextAssets, audio
// files AudioClips, font files Fonts, images a Texture2D and Sprites (LoadAll slices a PNG whose width
// is a multiple of its height into square cells, left to right). Loaded assets are cached.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		internal static string root;
		/// <summary>
		/// Sprites made here default to one pixel per world unit, unlike Unity's texture importer,
		/// whose default is 100 pixels per unit.
		/// </summary>
		internal static float spritePixelsPerUnit = 1f;
		static Dictionary<string, Object[][]> cache = new Dictionary<string, Object[][]>();

		static string Root { get { return root ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources"); } }

		internal static void Reset() { root = null; spritePixelsPerUnit = 1f; cache.Clear(); }
		internal static void Reset(string folder) { cache.Clear(); root = folder; }

		internal static IEnumerable<Object> Loaded() {
			foreach (Object[][] a in cache.Values) foreach (Object o in a[1]) yield return o;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) {
			foreach (string file in Matching(path)) {
				foreach (Object o in Assets(file)[0]) if (systemTypeInstance.IsInstanceOfType(o)) return o;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			List<T> r = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) r.Add((T)o);
			return r.ToArray();
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			List<Object> r = new List<Object>();
			string dir = Path.Combine(Root, (path ?? "").Trim('/'));
			IEnumerable<string> files;
			if (Directory.Exists(dir)) {
				List<string> all = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				all.Sort(StringComparer.Ordinal);
				files = all;
			} else {
				files = Matching(path);
			}
			foreach (string file in files) {
				foreach (Object o in Assets(file)[1]) if (systemTypeInstance.IsInstanceOfType(o)) r.Add(o);
			}
			return r.ToArray();
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object {
			List<T> r = new List<T>();
			foreach (Object o in Runtime.FindAll(typeof(T), true)) r.Add((T)o);
			return r.ToArray();
		}

		/// <summary>
		/// Nothing is freed, the cache keeps every asset, and the operation is done at once, unlike
		/// Unity, which unloads unreferenced assets before the operation completes.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		static List<string> Matching(string path) {
			List<string> r = new List<string>();
			if (string.IsNullOrEmpty(path)) return r;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string want = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return r;
			foreach (string f in Directory.GetFiles(dir)) {
				if (string.Equals(Path.GetFileNameWithoutExtension(f), want, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) r.Add(f);
			}
			r.Sort(StringComparer.Ordinal);
			return r;
		}

		// [0]: what Load looks in (the main asset first); [1]: what LoadAll returns.
		static Object[][] Assets(string file) {
			Object[][] a;
			if (cache.TryGetValue(file, out a)) return a;
			string name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			List<Object> main = new List<Object>(), all = new List<Object>();
			switch (ext) {
				case ".txt": case ".xml": case ".json": case ".csv": case ".bytes": case ".html": case ".htm": case ".yaml": case ".fnt":
					main.Add(new TextAsset(name, File.ReadAllBytes(file)));
					break;
				case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff":
					main.Add(new AudioClip(name, 0f));
					break;
				case ".ttf": case ".otf": case ".fontsettings":
					main.Add(new Font(name));
					break;
				case ".png": case ".jpg": case ".jpeg":
					int w, h;
					Texture2D.PngSize(ReadHead(file), out w, out h);
					Texture2D tex = new Texture2D(w, h) { name = name };
					Sprite whole = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), spritePixelsPerUnit);
					whole.name = name;
					main.Add(tex);
					main.Add(whole);
					all.Add(tex);
					if (h > 0 && w > h && w % h == 0) {
						for (int i = 0; i < w / h; i++) {
							Sprite s = Sprite.Create(tex, new Rect(i * h, 0, h, h), new Vector2(0.5f, 0.5f), spritePixelsPerUnit);
							s.name = name + "_" + i;
							all.Add(s);
						}
					} else {
						all.Add(whole);
					}
					break;
			}
			if (all.Count == 0) all.AddRange(main);
			cache[file] = a = new[] { main.ToArray(), all.ToArray() };
			return a;
		}

		static byte[] ReadHead(string file) {
			byte[] b = new byte[24];
			using (FileStream fs = File.OpenRead(file)) {
				int n = fs.Read(b, 0, 24);
				return n == 24 ? b : null;
			}
		}
	}
}
