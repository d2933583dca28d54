// Stand-in for Unity's platform and utility types: Screen (1920x1080 unless the player sets it), Cursor, Display,
// SystemInfo (facts of this machine), QualitySettings, PlayerPrefs (a file in Application.DataFolder), Resources
// (a registry of named assets the player or a test fills), Random, ColorUtility, GUI and Event (draw nothing),
// and Unity's exceptions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		static int screenWidth = 1920, screenHeight = 1080;

		public static int width => screenWidth;
		public static int height => screenHeight;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }

		// What the last SetCursor asked for (null texture: the system cursor).
		internal static Texture2D Texture;
		internal static Vector2 Hotspot;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Texture = texture;
			Hotspot = hotspot;
		}
	}

	public sealed class Display
	{
		static readonly Display[] all = { new Display() };

		public static Display[] displays => all;
		public static Display main => all[0];
		public bool active { get; private set; } = true;

		public void Activate() => active = true;
		public void Activate(int width, int height, int refreshRate) => active = true;
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
		public static string deviceModel => "PC";
		public static DeviceType deviceType => DeviceType.Desktop;

		// A stable id of this machine and user (a hash, as Unity gives one).
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = SHA1.Create())
					return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)).Select(b => b.ToString("x2")));
			}
		}

		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static int processorFrequency => 0;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string graphicsDeviceVendor => "None";
		public static int maxTextureSize => 16384;
		public static int maxCubemapSize => 16384;
		public static NPOTSupport npotSupport => NPOTSupport.Full;
		public static int supportedRenderTargetCount => 8;
		public static bool supportsShadows => true;
		public static bool supports3DTextures => true;
		public static bool supports3DRenderTextures => true;
		public static bool supportsCubemapArrayTextures => true;
		public static bool supportsInstancing => true;
		public static bool supportsImageEffects => true;
		public static bool supportsMotionVectors => true;
		public static bool supportsComputeShaders => false;
		public static bool supportsSparseTextures => false;
		public static bool supportsMipStreaming => true;
		public static bool supports32bitsIndexBuffer => true;
		public static bool supportsMultisampledTextures => true;
		public static bool supportsHardwareQuadTopology => false;
		public static bool supportsTextureWrapMirrorOnce => true;
		public static bool supportsRawShadowDepthSampling => true;
		public static bool supportsSeparatedRenderTargetsBlend => true;
		public static bool supportsMultisampleAutoResolve => true;
	}

	public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

	public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

	public enum ShadowmaskMode { Shadowmask = 0, DistanceShadowmask = 1 }

	public enum ShadowProjection { CloseFit = 0, StableFit = 1 }

	public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public static class QualitySettings
	{
		static int level = 5;

		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static int GetQualityLevel() => level;

		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static int antiAliasing { get; set; } = 2;
		public static int shadowCascades { get; set; } = 4;
		public static float shadowDistance { get; set; } = 150f;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.VeryHigh;
		public static ShadowmaskMode shadowmaskMode { get; set; } = ShadowmaskMode.DistanceShadowmask;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static int pixelLightCount { get; set; } = 4;
		public static ColorSpace activeColorSpace => desiredColorSpace;
		public static ColorSpace desiredColorSpace { get; set; } = ColorSpace.Linear;
		public static bool realtimeReflectionProbes { get; set; } = true;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.ForceEnable;
		public static int maximumLODLevel { get; set; }
		public static int masterTextureLimit { get; set; }
	}

	// Saved in PlayerPrefs.json in Application.DataFolder at each change, so values outlive the process.
	public static class PlayerPrefs
	{
		sealed class Entry
		{
			public string Type { get; set; }
			public string Value { get; set; }
		}

		static Dictionary<string, Entry> values;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.DataFolder, "PlayerPrefs.json");

		static Dictionary<string, Entry> Values
		{
			get
			{
				var path = FilePath;
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = new Dictionary<string, Entry>();
					try
					{
						if (File.Exists(path))
							values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
					}
					catch (Exception e)
					{
						Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
					}
				}
				return values;
			}
		}

		static void Set(string key, string type, string value)
		{
			Values[key] = new Entry { Type = type, Value = value };
			Save();
		}

		static string Get(string key, string type) => Values.TryGetValue(key, out var e) && e.Type == type ? e.Value : null;

		public static void SetString(string key, string value) => Set(key, "string", value ?? "");
		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));

		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void Save()
		{
			var path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	// Resources.Load finds assets that the player or a test registered under a path (as in a Resources folder:
	// no extension, '/' between folders); unknown paths give null.
	public static class Resources
	{
		static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

		static string Normalize(string path)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			return path;
		}

		public static void Register(string path, Object asset)
		{
			var key = Normalize(path);
			if (!assets.TryGetValue(key, out var list))
				assets[key] = list = new List<Object>();
			list.Remove(asset);
			list.Add(asset);
		}

		public static void Unregister(string path) => assets.Remove(Normalize(path));

		public static void Clear() => assets.Clear();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance) =>
			assets.TryGetValue(Normalize(path), out var list) ? list.FirstOrDefault(a => a != null && systemTypeInstance.IsInstanceOfType(a)) : null;

		// Every asset at the path or in the folder of that name (and below it).
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var folder = Normalize(path);
			return assets
				.Where(pair => folder.Length == 0 || pair.Key == folder || pair.Key.StartsWith(folder + "/", StringComparison.Ordinal))
				.SelectMany(pair => pair.Value)
				.Where(a => a != null && systemTypeInstance.IsInstanceOfType(a))
				.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;

		public static int seed
		{
			get => seedValue;
			set => InitState(value);
		}

		public static void InitState(int seed)
		{
			seedValue = seed;
			rng = new System.Random(seed);
		}

		public static float value => (float)rng.NextDouble();

		// min inclusive, max exclusive; min when max <= min.
		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);

		// Both ends inclusive.
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = insideUnitSphere;
				while (v.sqrMagnitude < 1e-6f);
				return v.normalized;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do
					v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
	}

	public static class ColorUtility
	{
		static readonly Dictionary<string, Color32> named = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
		{
			["red"] = new Color32(255, 0, 0, 255),
			["cyan"] = new Color32(0, 255, 255, 255),
			["blue"] = new Color32(0, 0, 255, 255),
			["darkblue"] = new Color32(0, 0, 160, 255),
			["lightblue"] = new Color32(173, 216, 230, 255),
			["purple"] = new Color32(128, 0, 128, 255),
			["yellow"] = new Color32(255, 255, 0, 255),
			["lime"] = new Color32(0, 255, 0, 255),
			["fuchsia"] = new Color32(255, 0, 255, 255),
			["white"] = new Color32(255, 255, 255, 255),
			["silver"] = new Color32(192, 192, 192, 255),
			["grey"] = new Color32(128, 128, 128, 255),
			["gray"] = new Color32(128, 128, 128, 255),
			["black"] = new Color32(0, 0, 0, 255),
			["orange"] = new Color32(255, 165, 0, 255),
			["brown"] = new Color32(165, 42, 42, 255),
			["maroon"] = new Color32(128, 0, 0, 255),
			["green"] = new Color32(0, 128, 0, 255),
			["olive"] = new Color32(128, 128, 0, 255),
			["navy"] = new Color32(0, 0, 128, 255),
			["teal"] = new Color32(0, 128, 128, 255),
			["aqua"] = new Color32(0, 255, 255, 255),
			["magenta"] = new Color32(255, 0, 255, 255),
		};

		// "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString))
				return false;
			if (htmlString[0] != '#')
			{
				if (!named.TryGetValue(htmlString, out var c))
					return false;
				color = c;
				return true;
			}
			var hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
				hex = string.Concat(hex.Select(ch => new string(ch, 2)));
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
				return false;
			if (hex.Length == 6)
				v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return $"{c.r:X2}{c.g:X2}{c.b:X2}";
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
		}
	}

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) => false;
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }

	[Flags]
	public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

	// Event.current is never null here (Unity gives it only inside OnGUI); the player may set the event to report.
	public sealed class Event
	{
		static Event currentEvent = new Event { type = EventType.Layout };

		public static Event current { get => currentEvent; set => currentEvent = value ?? new Event { type = EventType.Layout }; }

		public EventType type { get; set; } = EventType.Ignore;
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public EventModifiers modifiers { get; set; }
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
		public bool shift => (modifiers & EventModifiers.Shift) != 0;
		public bool control => (modifiers & EventModifiers.Control) != 0;
		public bool command => (modifiers & EventModifiers.Command) != 0;

		public void Use() => type = EventType.Used;
	}

	public class UnityException : SystemException
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class MissingComponentException : SystemException
	{
		public MissingComponentException() { }
		public MissingComponentException(string message) : base(message) { }
		public MissingComponentException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class MissingReferenceException : SystemException
	{
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}

	public class UnassignedReferenceException : SystemException
	{
		public UnassignedReferenceException() { }
		public UnassignedReferenceException(string message) : base(message) { }
	}
}
