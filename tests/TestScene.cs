using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Galmeno.Tests
{
	// Starts the program as the player does (its installers, scene objects and placeholders), after clearing the last start.
	static class TestScene
	{
		public static DiContainer Start()
		{
			EngineLoop.Attach();
			Clear();
			var container = Program.BuildScene();
			EngineLoop.RunFrames(2);
			return container;
		}

		// Unloads the rooms and interface scenes and removes the program's objects (not the blank assets), so that tests
		// building their own scene find none of them.
		public static void Clear()
		{
			foreach (var scene in SceneManager.GetAllScenes())
				if (scene.name != "Main")
					SceneManager.UnloadScene(scene);
			foreach (var t in Object.FindObjectsOfType<Transform>(true))
				if (t && !t.parent && t != Placeholders.Assets)
					Object.DestroyImmediate(t.gameObject);
		}
	}
}
