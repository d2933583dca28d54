// Stand-in for Zenject's ZenAutoInjecter, written from the start's use: an object of a scene loaded after the contexts
// have run (a room scene's exits) is injected when it wakes, from the scene's context or else the project's.
using UnityEngine;

namespace Zenject
{
	public class ZenAutoInjecter : MonoBehaviour
	{
		void Awake()
		{
			var scene = FindObjectOfType<SceneContext>();
			(scene != null && scene.HasInstalled ? scene.Container : ProjectContext.Instance.Container).InjectGameObject(gameObject);
		}
	}
}
