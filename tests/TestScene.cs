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

		// Removes the scene's objects (a test that started the program leaves none to tests that build their own).
		public static void Clear()
		{
			foreach (var scene in SceneManager.GetAllScenes())
				foreach (var root in scene.GetRootGameObjects())
					Object.DestroyImmediate(root);
		}
	}
}
