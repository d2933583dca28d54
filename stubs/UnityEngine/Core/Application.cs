// Stand-in for UnityEngine.Application: the program's facts; persistentDataPath is a folder the player sets.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public static class Application
	{
		static string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".galmeno");

		// The folder for persistentDataPath and PlayerPrefs; the player or a test sets it.
		public static string DataFolder
		{
			get => dataFolder;
			set => dataFolder = value;
		}

		public static string persistentDataPath
		{
			get
			{
				var path = Path.Combine(dataFolder, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath => Path.Combine(dataFolder, "Data");
		public static string companyName { get; set; } = "Galmeno";
		public static string productName { get; set; } = "Galmeno";
		public static string version { get; set; } = "1.0.0";
		public static string identifier => "com.galmeno.app";
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static bool QuitRequested { get; private set; }

		public static event Action quitting;

		public static bool CanStreamedLevelBeLoaded(string levelName) => SceneManagement.SceneManager.HasScene(levelName);
		public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0;

		public static void Quit() => Quit(0);

		public static void Quit(int exitCode)
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			foreach (var b in MonoBehaviour.Live.ToArray())
				b.Message("OnApplicationQuit");
			quitting?.Invoke();
		}
	}
}
