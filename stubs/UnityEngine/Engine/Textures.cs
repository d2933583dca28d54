// Stand-in for Unity's textures and sprites: nothing is drawn, but a Texture2D keeps a real pixel buffer
// (row 0 at the bottom, as in Unity), LoadImage reads PNG and baseline JPEG, EncodeToPNG writes a real PNG and
// EncodeToJPG a real baseline JPEG of its pixels; a RenderTexture keeps a pixel buffer that Graphics.Blit fills.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63, RG16 = 62 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, DefaultHDR = 9 }

	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Texture : Object
	{
		internal int texWidth, texHeight;

		public virtual int width { get => texWidth; set => texWidth = value; }
		public virtual int height { get => texHeight; set => texHeight = value; }
		public TextureWrapMode wrapMode { get; set; }
		public virtual int mipmapCount => 1;
		public virtual bool isReadable => true;
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		TextureFormat textureFormat;
		bool hasMips;

		// For the engine's blank placeholders (Unity has no public parameterless constructor): 2x2 white.
		Texture2D() : this(2, 2)
		{
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = new Color32(255, 255, 255, 255);
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			this.textureFormat = textureFormat;
			hasMips = mipChain;
			Allocate(width, height);
		}

		void Allocate(int w, int h)
		{
			texWidth = Math.Max(0, w);
			texHeight = Math.Max(0, h);
			pixels = new Color32[texWidth * texHeight];
		}

		public TextureFormat format => textureFormat;
		public override int mipmapCount => hasMips ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;

		static Texture2D white;
		public static Texture2D whiteTexture => white ??= Filled(Color.white, "UnityWhite");

		static Texture2D Filled(Color c, string name)
		{
			var t = new Texture2D(4, 4) { name = name };
			t.SetPixels(new[] { c, c, c, c, c, c, c, c, c, c, c, c, c, c, c, c });
			return t;
		}

		int Wrap(int v, int size)
		{
			if (size <= 0)
				return 0;
			if (wrapMode == TextureWrapMode.Repeat)
				return ((v % size) + size) % size;
			return v < 0 ? 0 : v >= size ? size - 1 : v;
		}

		public Color GetPixel(int x, int y) => pixels.Length == 0 ? Color.clear : (Color)pixels[Wrap(y, height) * width + Wrap(x, width)];
		public Color GetPixel(int x, int y, int mipLevel) => GetPixel(x, y);

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
				return;
			pixels[y * width + x] = color;
		}

		public void SetPixel(int x, int y, Color color, int mipLevel) => SetPixel(x, y, color);

		public Color[] GetPixels() => GetPixels(0, 0, width, height);
		public Color[] GetPixels(int miplevel) => GetPixels();

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
			return result;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel) => GetPixels(x, y, blockWidth, blockHeight);

		public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
		public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) => SetPixels(x, y, blockWidth, blockHeight, colors);

		public Color32[] GetPixels32() => (Color32[])pixels.Clone();
		public Color32[] GetPixels32(int miplevel) => GetPixels32();

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}

		public void SetPixels32(Color32[] colors, int miplevel) => SetPixels32(colors);

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Reinitialize(int width, int height) { Allocate(width, height); return true; }
		public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap) { textureFormat = format; hasMips = hasMipMap; Allocate(width, height); return true; }
		public bool Resize(int width, int height) => Reinitialize(width, height);
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);

		// Replaces size and pixels with the decoded PNG or JPEG; false (texture unchanged) when the bytes are not an image.
		public bool LoadImage(byte[] data) => LoadImage(data, false);

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (!ImageCodecs.TryDecode(data, out int w, out int h, out byte[] rgba))
				return false;
			Allocate(w, h);
			for (int y = 0; y < h; y++)
			{
				int src = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++, src += 4)
					pixels[y * w + x] = new Color32(rgba[src], rgba[src + 1], rgba[src + 2], rgba[src + 3]);
			}
			return true;
		}

		// The pixels as RGBA bytes, rows top to bottom when topDown (as image files store them).
		byte[] ToRgba(bool topDown)
		{
			var rgba = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				int row = topDown ? height - 1 - y : y;
				for (int x = 0; x < width; x++)
				{
					var p = pixels[y * width + x];
					int o = (row * width + x) * 4;
					rgba[o] = p.r;
					rgba[o + 1] = p.g;
					rgba[o + 2] = p.b;
					rgba[o + 3] = p.a;
				}
			}
			return rgba;
		}

		bool HasAlpha => textureFormat != TextureFormat.RGB24 && textureFormat != TextureFormat.RGB565 && textureFormat != TextureFormat.DXT1;

		public byte[] EncodeToPNG() => ImageCodecs.Png.Encode(width, height, ToRgba(true), HasAlpha);
		public byte[] EncodeToJPG() => EncodeToJPG(75);
		public byte[] EncodeToJPG(int quality) => ImageCodecs.Jpeg.Encode(width, height, ToRgba(true), quality);

		// Copies from RenderTexture.active, or from the screen when none is active; nothing renders, so the screen is
		// opaque black.
		public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			var rt = RenderTexture.active;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					Color32 c = rt != null ? rt.Read(sx, sy) : new Color32(0, 0, 0, 255);
					int dx = destX + i, dy = destY + j;
					if (dx >= 0 && dy >= 0 && dx < width && dy < height)
						pixels[dy * width + dx] = c;
				}
		}

		internal Color32 Read(int x, int y) => pixels.Length == 0 ? default : pixels[Wrap(y, height) * width + Wrap(x, width)];
	}

	public class RenderTexture : Texture
	{
		Color32[] pixels;

		public static RenderTexture active { get; set; }

		// For the engine's blank placeholders (Unity has no public parameterless constructor).
		RenderTexture() : this(256, 256, 24) { }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			texWidth = width;
			texHeight = height;
			this.depth = depth;
			this.format = format;
			pixels = new Color32[width * height];
		}

		public override int width { get => texWidth; set { texWidth = value; pixels = new Color32[texWidth * texHeight]; } }
		public override int height { get => texHeight; set { texHeight = value; pixels = new Color32[texWidth * texHeight]; } }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer, format, readWrite);
		public static void ReleaseTemporary(RenderTexture temp) { }

		public bool Create() => true;
		public void Release() { }

		internal Color32 Read(int x, int y) => x < 0 || y < 0 || x >= width || y >= height ? default : pixels[y * width + x];

		// Fills the buffer from a texture, scaled to this size (nearest pixel), as a Blit would draw it.
		internal void DrawFrom(Texture source)
		{
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = default;
					if (source is Texture2D t && t.width > 0 && t.height > 0)
						c = t.Read(x * t.width / width, y * t.height / height);
					else if (source is RenderTexture r && r.width > 0 && r.height > 0)
						c = r.Read(x * r.width / width, y * r.height / height);
					pixels[y * width + x] = c;
				}
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }

		public Bounds bounds
		{
			get
			{
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);

		// pivot is given relative to the rect (0..1), as in Unity; it is kept in pixels.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) =>
			new Sprite
			{
				texture = texture,
				rect = rect,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				pixelsPerUnit = pixelsPerUnit <= 0f ? 100f : pixelsPerUnit,
				border = border,
				name = texture != null ? texture.name : ""
			};
	}
}
