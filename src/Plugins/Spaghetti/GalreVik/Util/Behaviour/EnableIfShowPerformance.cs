/*
 * Removes only this component as soon as Zenject injects, leaving its GameObject and other
 * components untouched.
 */
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.Util.Behaviour
{
	public class EnableIfShowPerformance : MonoBehaviour
	{
		[Inject, UsedImplicitly]
		private void Inject()
		{
			Destroy(this);
		}
	}
}
