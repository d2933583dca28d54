// Stand-in for the UISetExtensions script (namespace Plugins.UISetExtensions): sets a widget's value, by default
// without firing its onValueChanged event.
using TMPro;
using UnityEngine.UI;

namespace Plugins.UISetExtensions
{
	public static class UISetExtensions
	{
		public static void Set(this Toggle toggle, bool value, bool sendCallback = false) => toggle.Set(value, sendCallback);
		public static void Set(this Slider slider, float value, bool sendCallback = false) => slider.Set(value, sendCallback);
		public static void Set(this TMP_Dropdown dropdown, int value, bool sendCallback = false) => dropdown.Set(value, sendCallback);
	}
}
