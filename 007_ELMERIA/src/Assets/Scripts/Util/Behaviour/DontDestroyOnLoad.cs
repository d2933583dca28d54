using JetBrains.Annotations;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.Behaviour
{
	public class DontDestroyOnLoad : MonoBehaviour
	{
		[UsedImplicitly]
		private void Inject()
		{
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
	}
}
