// Stand-in for the Unity engine's textures: Texture, Texture2D and RenderTexture hold a size and
// settings only; nothing is drawn or read back.
namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object {
		internal int w, h;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { w = width; h = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { w = width; h = height; this.format = format; }

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		// Width and height from a PNG's IHDR header; other data is not decoded.
		internal static bool PngSize(byte[] b, out int width, out int height) {
			width = height = 0;
			if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != (byte)'P' || b[2] != (byte)'N' || b[3] != (byte)'G') return false;
			width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
			height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			return true;
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) { w = width; h = height; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public bool Create() { return true; }
		public void Release() { }
	}
}
