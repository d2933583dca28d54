// Stand-in for UnityEngine.Debug: the log goes to Debug.LogHandler (the console by default); lines are drawn nowhere.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		// Where the log goes: the player prints it, a test may collect it.
		public static Action<LogType, string> LogHandler = (type, text) =>
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : $"[{type}] {text}");

		static void Write(LogType type, object message) => LogHandler?.Invoke(type, message?.ToString() ?? "Null");

		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

		public static void Assert(bool condition)
		{
			if (!condition)
				Write(LogType.Assert, "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write(LogType.Assert, message);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void Break() { }
	}
}
