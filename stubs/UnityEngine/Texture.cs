// Stand-in for UnityEngine: textures holding RGBA pixels in memory, with real PNG decoding.
using System;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public class Texture : Object
	{
		internal int w, h;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public sealed class Texture2D : Texture
	{
		byte[] px;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Alloc(width, height);
		}

		public TextureFormat format { get; private set; }
		public override int width { get { return w; } set { } }
		public override int height { get { return h; } set { } }

		bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.DXT1 && format != TextureFormat.RGB565; } }

		void Alloc(int width, int height)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			px = new byte[w * h * 4];
			if (!HasAlpha)
				for (int i = 3; i < px.Length; i += 4) px[i] = 255;
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0) return Color.clear;
			x = ((x % w) + w) % w;
			y = ((y % h) + h) % h;
			int i = (y * w + x) * 4;
			return new Color(px[i] / 255f, px[i + 1] / 255f, px[i + 2] / 255f, px[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			int i = (y * w + x) * 4;
			px[i] = ToByte(color.r);
			px[i + 1] = ToByte(color.g);
			px[i + 2] = ToByte(color.b);
			px[i + 3] = HasAlpha ? ToByte(color.a) : (byte)255;
		}

		public Color[] GetPixels()
		{
			var c = new Color[w * h];
			for (int i = 0; i < c.Length; i++) c[i] = GetPixel(i % w, i / w);
			return c;
		}

		public void Apply() { }

		public bool Resize(int width, int height)
		{
			Alloc(width, height);
			return true;
		}

		/// <summary>
		/// Nothing is rendered: each in-bounds pixel gets the background colour of the
		/// highest-depth enabled camera aimed at the active render texture, or black if none; Unity
		/// copies the actual rendered pixels.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			Color clear = Color.black;
			float depth = float.NegativeInfinity;
			foreach (Object o in FindObjectsOfType(typeof(Camera)))
			{
				Camera cam = (Camera)o;
				if (cam.enabled && cam.gameObject.activeInHierarchy && cam.targetTexture == rt && cam.depth >= depth)
				{
					depth = cam.depth;
					clear = cam.backgroundColor;
				}
			}
			int x0 = (int)source.x, y0 = (int)source.y;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (x0 + x >= 0 && x0 + x < sw && y0 + y >= 0 && y0 + y < sh) SetPixel(destX + x, destY + y, clear);
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			if (img == null) return false;
			// Every decoded image becomes RGBA32, where Unity loads PNG data as ARGB32 and JPG
			// data as RGB24.
			format = TextureFormat.RGBA32;
			Alloc(img.Width, img.Height);
			for (int y = 0; y < h; y++)
				Array.Copy(img.Data, (h - 1 - y) * w * 4, px, y * w * 4, w * 4);
			return true;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }

		public static RenderTexture active { get; set; }
	}
}
