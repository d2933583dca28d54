// Stand-in for UnityEngine.Time: game time moves on by a fixed step each frame of the engine loop.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public const float FrameStep = 1f / 60f;

		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => FrameStep * timeScale;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += FrameStep;
		}
	}
}
