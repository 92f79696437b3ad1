// Part of the Unity engine stand-in (stubs/UnityEngine): textures and sprites hold their size; no pixels are kept.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }

	public class Texture : Object
	{
		protected Texture () { }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D () { }
		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true) { }
		public Texture2D (int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		// Takes the size of PNG or JPEG bytes, as Unity does (PNG gives ARGB32, JPEG RGB24); other bytes give
		// Unity's 8x8 error image and false.
		public bool LoadImage (byte[] data)
		{
			int w, h;
			if (ReadPngSize (data, out w, out h))
				format = TextureFormat.ARGB32;
			else if (ReadJpegSize (data, out w, out h))
				format = TextureFormat.RGB24;
			else {
				width = height = 8;
				return false;
			}
			width = w;
			height = h;
			return true;
		}

		static int BigEndian (byte[] d, int i, int n)
		{
			int v = 0;
			for (int k = 0; k < n; k++)
				v = (v << 8) | d [i + k];
			return v;
		}

		static bool ReadPngSize (byte[] d, out int w, out int h)
		{
			w = h = 0;
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (d == null || d.Length < 24)
				return false;
			for (int i = 0; i < 8; i++)
				if (d [i] != sig [i])
					return false;
			w = BigEndian (d, 16, 4);
			h = BigEndian (d, 20, 4);
			return true;
		}

		static bool ReadJpegSize (byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 4 || d [0] != 0xFF || d [1] != 0xD8)
				return false;
			int p = 2;
			while (p + 9 < d.Length) {
				if (d [p] != 0xFF)
					return false;
				int m = d [p + 1];
				if (m == 0xFF) { p++; continue; }
				if (m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { p += 2; continue; }
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
					h = BigEndian (d, p + 5, 2);
					w = BigEndian (d, p + 7, 2);
					return true;
				}
				p += 2 + BigEndian (d, p + 2, 2);
			}
			return false;
		}
	}

	public sealed class Sprite : Object
	{
		internal Sprite () { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		// pivot is given relative to the rect and kept in pixels, as Unity keeps it.
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2 (pivot.x * rect.width, pivot.y * rect.height) };
		}
	}
}
