// Stand-in for UnityEngine.Input: reports the keys, the scroll wheel (also as the "Mouse ScrollWheel" axis) and the
// mouse position that the player (or a test) was told through Press, Hold, Release, Scroll and MoveMouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }
		public static Vector2 mouseScrollDelta { get; private set; }
		public static string inputString { get; private set; } = "";

		// A key pressed for one frame: down now, up at the next frame.
		public static void Press(KeyCode key)
		{
			Hold(key);
			releaseNext.Add(key);
		}

		public static void Hold(KeyCode key)
		{
			if (held.Add(key))
				down.Add(key);
		}

		public static void Release(KeyCode key)
		{
			if (held.Remove(key))
				up.Add(key);
		}

		public static void MoveMouse(Vector3 position) => mousePosition = position;

		public static void Scroll(float delta)
		{
			mouseScrollDelta = new Vector2(0f, delta);
			axes["Mouse ScrollWheel"] = delta;
		}

		// Called by the engine loop at the end of each frame.
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			inputString = "";
			if (mouseScrollDelta != Vector2.zero)
			{
				mouseScrollDelta = Vector2.zero;
				axes["Mouse ScrollWheel"] = 0f;
			}
			foreach (var key in releaseNext)
				if (!down.Contains(key))
					Release(key);
			releaseNext.Clear();
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetKey(string name) => GetKey(Parse(name));
		public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
		public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

		static KeyCode Parse(string name)
		{
			name = name.Replace(" ", "");
			if (name.Length == 1 && char.IsDigit(name[0]))
				name = "Alpha" + name;
			return Enum.TryParse(name, true, out KeyCode key) ? key : KeyCode.None;
		}
	}
}
