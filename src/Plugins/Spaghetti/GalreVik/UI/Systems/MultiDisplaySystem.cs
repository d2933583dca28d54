/*
 * Logs how many displays Unity reports and, at Start, activates the second and third when present;
 * any display beyond the third stays inactive.
 */
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.Systems
{
	public class MultiDisplaySystem : MonoBehaviour
	{
		private void Start()
		{
			Debug.Log("displays connected: " + Display.displays.Length);

			if (Display.displays.Length > 1)
				Display.displays[1].Activate();
			if (Display.displays.Length > 2)
				Display.displays[2].Activate();
		}
	}
}
