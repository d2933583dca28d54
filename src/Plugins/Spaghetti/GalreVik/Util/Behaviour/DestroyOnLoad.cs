/*
 * Destroys its whole GameObject as soon as Zenject injects into it, so the object lasts only until
 * injection.
 */
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.Util.Behaviour
{
	public class DestroyOnLoad : MonoBehaviour
	{
		[Inject, UsedImplicitly]
		private void Inject()
		{
			Destroy(gameObject);
		}
	}
}
