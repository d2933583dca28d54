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
			foreach (var scene in SceneManager.GetAllScenes())
				foreach (var root in scene.GetRootGameObjects())
					Object.DestroyImmediate(root);
			var container = Program.BuildScene();
			EngineLoop.RunFrames(2);
			return container;
		}

		// Removes the program's objects (not the blank assets), so that tests building their own scene find none of them.
		public static void Clear()
		{
			foreach (var t in Object.FindObjectsOfType<Transform>(true))
				if (t && !t.parent && t != Placeholders.Assets)
					Object.DestroyImmediate(t.gameObject);
		}
	}
}
