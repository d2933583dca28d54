// Stand-in for Unity's lighting types (Light, ReflectionProbe, LightProbes, LightmapSettings, LightmapData,
// RenderSettings) and UnityEngine.Rendering's enums and SphericalHarmonicsL2: they keep their values and light nothing.
using System;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

	public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }

	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }

	public enum ReflectionProbeMode { Baked = 0, Realtime = 1, Custom = 2 }

	// Second-order spherical harmonics: 9 coefficients for each of red, green and blue.
	public unsafe struct SphericalHarmonicsL2 : IEquatable<SphericalHarmonicsL2>
	{
		fixed float c[27];

		public float this[int rgb, int coefficient]
		{
			get
			{
				Check(rgb, coefficient);
				return c[rgb * 9 + coefficient];
			}
			set
			{
				Check(rgb, coefficient);
				c[rgb * 9 + coefficient] = value;
			}
		}

		static void Check(int rgb, int coefficient)
		{
			if (rgb < 0 || rgb > 2 || coefficient < 0 || coefficient > 8)
				throw new IndexOutOfRangeException("Invalid index!");
		}

		public void Clear()
		{
			for (int i = 0; i < 27; i++)
				c[i] = 0f;
		}

		public static SphericalHarmonicsL2 operator +(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b)
		{
			var r = new SphericalHarmonicsL2();
			for (int i = 0; i < 27; i++)
				r.c[i] = a.c[i] + b.c[i];
			return r;
		}

		public static SphericalHarmonicsL2 operator *(SphericalHarmonicsL2 a, float s)
		{
			var r = new SphericalHarmonicsL2();
			for (int i = 0; i < 27; i++)
				r.c[i] = a.c[i] * s;
			return r;
		}

		public static SphericalHarmonicsL2 operator *(float s, SphericalHarmonicsL2 a) => a * s;

		public bool Equals(SphericalHarmonicsL2 other)
		{
			for (int i = 0; i < 27; i++)
				if (c[i] != other.c[i])
					return false;
			return true;
		}

		public override bool Equals(object obj) => obj is SphericalHarmonicsL2 o && Equals(o);

		public override int GetHashCode()
		{
			int h = 17;
			for (int i = 0; i < 27; i++)
				h = h * 31 + c[i].GetHashCode();
			return h;
		}

		public static bool operator ==(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) => a.Equals(b);
		public static bool operator !=(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) => !a.Equals(b);
	}
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = new Color(1f, 0.95686275f, 0.8392157f, 1f);
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightShadows shadows { get; set; } = LightShadows.None;
		public float shadowBias { get; set; } = 0.05f;
		public LightRenderMode renderMode { get; set; }
		public int cullingMask { get; set; } = -1;
	}

	public sealed class ReflectionProbe : Behaviour
	{
		int renderCount;

		public ReflectionProbeMode mode { get; set; } = ReflectionProbeMode.Baked;
		public Texture bakedTexture { get; set; }
		public Texture customBakedTexture { get; set; }
		public RenderTexture realtimeTexture { get; set; }
		public Texture texture => mode == ReflectionProbeMode.Realtime ? realtimeTexture : mode == ReflectionProbeMode.Custom ? customBakedTexture : bakedTexture;
		public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
		public Vector3 center { get; set; }
		public float intensity { get; set; } = 1f;
		public int resolution { get; set; } = 128;
		public bool hdr { get; set; } = true;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Bounds bounds => new Bounds(transform.position + center, size);

		// Nothing renders: each call counts as one finished rendering and returns its id.
		public int RenderProbe() => ++renderCount;
		public int RenderProbe(RenderTexture targetTexture) => ++renderCount;
		public void Reset() { }
	}

	public sealed class LightProbes : Object
	{
		public SphericalHarmonicsL2[] bakedProbes { get; set; } = new SphericalHarmonicsL2[0];
		public Vector3[] positions { get; set; } = new Vector3[0];
		public int count => positions?.Length ?? 0;

		public static event Action tetrahedralizationCompleted;

		public static void Tetrahedralize() => tetrahedralizationCompleted?.Invoke();
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapColor { get; set; }
		public Texture2D lightmapDir { get; set; }
	}

	public static class LightmapSettings
	{
		static LightmapData[] maps = new LightmapData[0];

		public static LightmapData[] lightmaps { get => maps; set => maps = value ?? new LightmapData[0]; }
		public static LightProbes lightProbes { get; set; } = new LightProbes { name = "LightProbes" };
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static Light sun { get; set; }
	}
}
