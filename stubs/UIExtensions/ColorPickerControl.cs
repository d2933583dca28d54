// Stand-in for the Unity UI Extensions colour picker (UnityEngine.UI.Extensions.ColorPicker.ColorPickerControl):
// keeps the current colour and fires onValueChanged when it is set, as the picker does when the user picks one.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
	[Serializable]
	public class ColorChangedEvent : UnityEvent<Color> { }

	public class ColorPickerControl : MonoBehaviour
	{
		Color current = Color.white;
		public ColorChangedEvent onValueChanged = new ColorChangedEvent();

		public Color CurrentColor
		{
			get => current;
			set
			{
				if (current == value)
					return;
				current = value;
				onValueChanged.Invoke(current);
			}
		}
	}
}
