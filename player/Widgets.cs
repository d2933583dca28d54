// What the player's commands do to the UI widgets, as a user's hand would, and how `tree` shows their state.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Widgets
{
	public static void Type(GameObject go, string text)
	{
		if (go.GetComponent<TMP_InputField>() is TMP_InputField tmp && tmp)
		{
			tmp.Select();
			tmp.ActivateInputField(); // a click into the field, also when it is selected already
			tmp.text = text;
			Submit(go);
			return;
		}
		var field = go.GetComponent<InputField>();
		if (!field)
			throw new ArgumentException(go.name + " takes no text");
		field.Select();
		field.ActivateInputField();
		field.text = text;
		Submit(go);
	}

	// Enter: ends the edit (onEndEdit, onSubmit).
	static void Submit(GameObject go) =>
		ExecuteEvents.Execute(go, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

	public static void Select(GameObject go, string option)
	{
		if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown tmp && tmp)
		{
			tmp.value = Index(tmp.options.Select(o => o.text).ToList(), option);
			return;
		}
		var dropdown = go.GetComponent<Dropdown>();
		if (!dropdown)
			throw new ArgumentException(go.name + " offers no options");
		dropdown.value = Index(dropdown.options.Select(o => o.text).ToList(), option);
	}

	// A drag of the slider's handle to the value: onValueChanged fires as the value changes.
	public static void Slide(GameObject go, string value)
	{
		var slider = go.GetComponent<Slider>();
		if (!slider)
			throw new ArgumentException(go.name + " is no slider");
		slider.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	// A pick of the colour RRGGBB on a colour picker: onValueChanged fires with it.
	public static void Color(GameObject go, string rgb)
	{
		var picker = go.GetComponent<UnityEngine.UI.Extensions.ColorPicker.ColorPickerControl>();
		if (!picker)
			throw new ArgumentException(go.name + " is no colour picker");
		if (!ColorUtility.TryParseHtmlString("#" + rgb.TrimStart('#'), out var color))
			throw new ArgumentException("no colour RRGGBB: " + rgb);
		picker.CurrentColor = color;
	}

	static int Index(System.Collections.Generic.List<string> options, string option)
	{
		int index = options.IndexOf(option);
		if (index < 0 && !int.TryParse(option, out index))
			throw new ArgumentException("no option " + option + " in: " + string.Join(", ", options));
		return index;
	}

	public static string Describe(Component c)
	{
		switch (c)
		{
			case Toggle t:
				return "Toggle " + (t.isOn ? "on" : "off");
			case Button b:
				return b.interactable ? "Button" : "Button (disabled)";
			case Slider s:
				return "Slider " + s.value;
			case InputField f:
				return "InputField \"" + f.text + "\"";
			case TMP_InputField f:
				return "InputField \"" + f.text + "\"";
			case Dropdown d:
				return "Dropdown " + Option(d.value, d.options.Select(o => o.text).ToArray());
			case TMP_Dropdown d:
				return "Dropdown " + Option(d.value, d.options.Select(o => o.text).ToArray());
			case Text t:
				return "Text \"" + t.text + "\"";
			case TMP_Text t:
				return "Text \"" + t.text + "\"";
			case Camera cam:
				return $"Camera {(cam.enabled ? "on" : "off")} rect {cam.rect} size {cam.orthographicSize}";
			case Main.Galmeno.Application.Model.Behaviour.Item i when c.GetType() == typeof(Main.Galmeno.Application.Model.Behaviour.Item):
				return $"Item at {i.transform.position} turned {i.transform.eulerAngles.y:0}°"
					+ (i.transform.lossyScale != Vector3.one ? $" scaled {i.transform.lossyScale}" : ""); // its size, once resized
			case Model.Behaviour.Colorables.Colorable col when col.Color.a > 0: // its colour, once one is set
				return "Colorable #" + ColorUtility.ToHtmlStringRGB(col.Color);
			case Light l:
				return "Light " + (l.enabled ? "on" : "off");
			case LineRenderer line when line.positionCount > 0: // a path: where it starts and ends
				return $"LineRenderer from {line.GetPosition(0)} to {line.GetPosition(line.positionCount - 1)}";
			case CharacterController cc:
				return "CharacterController at " + cc.transform.position;
			default:
				return c.GetType().Name;
		}
	}

	static string Option(int value, string[] options) =>
		"\"" + (value >= 0 && value < options.Length ? options[value] : "") + "\" of " + options.Length;
}
