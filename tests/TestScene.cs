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
			Clear();
			var container = Program.BuildScene();
			EngineLoop.RunFrames(2);
			return container;
		}

		// Removes the objects a start left, for tests that build their own objects.
		public static void Clear()
		{
			EngineLoop.Attach();
			foreach (var scene in SceneManager.GetAllScenes())
				foreach (var root in scene.GetRootGameObjects())
					Object.DestroyImmediate(root);
		}
	}
}
