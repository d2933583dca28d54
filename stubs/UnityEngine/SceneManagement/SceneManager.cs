// Stand-in for UnityEngine.SceneManagement: named scenes that hold root GameObjects; the first is active.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		internal readonly string sceneName;

		internal Scene(string name) => sceneName = name;

		public string name => sceneName;
		public string path => sceneName == null ? null : "Assets/Scenes/" + sceneName + ".unity";
		public bool isLoaded => sceneName != null && SceneManager.IsLoaded(sceneName);
		public bool IsValid() => sceneName != null;

		public GameObject[] GetRootGameObjects()
		{
			var own = sceneName;
			return GameObject.AllObjects.Where(o => o.transform.parent == null && o.scene.sceneName == own).ToArray();
		}

		public bool Equals(Scene other) => sceneName == other.sceneName;
		public override bool Equals(object obj) => obj is Scene s && Equals(s);
		public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
		public static bool operator ==(Scene a, Scene b) => a.Equals(b);
		public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
	}

	public static class SceneManager
	{
		static readonly List<string> buildScenes = new List<string> { "Main" };
		static readonly List<string> loaded = new List<string> { "Main" };
		static string active = "Main";

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		// The scenes of the build, as the player declares them (Unity's build settings).
		public static void SetBuildScenes(IEnumerable<string> names)
		{
			buildScenes.Clear();
			buildScenes.AddRange(names);
		}

		// What a scene file holds (the scene files are not written): built into the scene each time it loads.
		static readonly Dictionary<string, Action> contents = new Dictionary<string, Action>();
		public static void SetSceneContent(string name, Action build) => contents[name] = build;

		internal static bool HasScene(string name) => buildScenes.Contains(name) || contents.ContainsKey(name);
		internal static int IndexOf(string name) => buildScenes.IndexOf(name);
		internal static bool IsLoaded(string name) => loaded.Contains(name);

		public static int sceneCount => loaded.Count;
		public static int sceneCountInBuildSettings => buildScenes.Count;
		public static Scene GetActiveScene() => new Scene(active);
		public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
		public static Scene GetSceneByName(string name) => loaded.Contains(name) ? new Scene(name) : default;
		public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < buildScenes.Count && loaded.Contains(buildScenes[index]) ? new Scene(buildScenes[index]) : default;
		public static Scene[] GetAllScenes() => loaded.Select(n => new Scene(n)).ToArray();

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			var old = GetActiveScene();
			active = scene.name;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);

		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var other in loaded.ToArray())
					if (other != name)
						Unload(other);
			if (!loaded.Contains(name))
				loaded.Add(name);
			var before = active;
			active = name;
			if (contents.TryGetValue(name, out var build))
				build();
			if (mode != LoadSceneMode.Single)
				active = before;
			sceneLoaded?.Invoke(new Scene(name), mode);
		}

		public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(buildScenes[index], mode);

		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			EngineLoop.Post(() =>
			{
				LoadScene(name, mode);
				op.Complete();
			});
			return op;
		}

		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(buildScenes[index], mode);

		public static bool UnloadScene(string name)
		{
			Unload(name);
			return true;
		}

		public static bool UnloadScene(Scene scene) => UnloadScene(scene.name);

		public static AsyncOperation UnloadSceneAsync(string name)
		{
			var op = new AsyncOperation();
			EngineLoop.Post(() =>
			{
				Unload(name);
				op.Complete();
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);

		static void Unload(string name)
		{
			if (!loaded.Remove(name))
				return;
			foreach (var root in new Scene(name).GetRootGameObjects())
				if (!root.dontDestroyOnLoad)
					Object.DestroyImmediate(root);
			if (active == name)
				active = loaded.FirstOrDefault() ?? name;
			sceneUnloaded?.Invoke(new Scene(name));
		}
	}

	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int index) => SceneManager.GetSceneByBuildIndex(index).path ?? "";
	}
}
