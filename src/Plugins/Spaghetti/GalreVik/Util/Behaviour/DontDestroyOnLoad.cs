/*
 * From Awake, hands this component to Unity's DontDestroyOnLoad, which keeps its GameObject alive
 * when scenes load.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.Behaviour
{
	public class DontDestroyOnLoad : MonoBehaviour
	{
		private void Awake()
		{
			Inject();
		}

		[UsedImplicitly]
		private void Inject()
		{
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
	}
}
