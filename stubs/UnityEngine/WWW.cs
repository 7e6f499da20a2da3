// Stand-in for the Unity engine's WWW: file:// URLs are read from disk at once; any other URL fails
// with the error "no network". The request is always done when constructed.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		readonly string address;
		readonly byte[] data = new byte[0];
		readonly string err;
		Texture2D tex;

		public WWW(string url) {
			address = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				string p = url.Substring(7);
				int q = p.IndexOfAny(new[] { '?', '#' });
				if (q >= 0) p = p.Substring(0, q);
				try {
					data = File.ReadAllBytes(Uri.UnescapeDataString(p));
				} catch (Exception e) {
					err = e.Message;
				}
			} else {
				err = "no network";
			}
		}

		public string url { get { return address; } }
		public bool isDone { get { return true; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public Texture2D texture {
			get {
				if (tex == null) {
					int w, h;
					Texture2D.PngSize(data, out w, out h);
					tex = new Texture2D(w, h);
				}
				return tex;
			}
		}
		public override bool keepWaiting { get { return false; } }

		public void Dispose() { }
	}
}
