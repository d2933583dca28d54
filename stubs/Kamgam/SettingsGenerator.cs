// Stand-in for the Kamgam Settings Generator plug-in: the settings the user saved, kept in PlayerPrefs under their ids,
// and the UI bindings that the settings scene puts on its widgets.
using TMPro;
using UnityEngine;

namespace Kamgam.SettingsGenerator
{
	public class SettingsInitializer : MonoBehaviour
	{
		static SettingsInitializer instance;

		public static SettingsInitializer Instance => instance ? instance : instance = new GameObject("SettingsInitializer").AddComponent<SettingsInitializer>();

		public SettingsProvider Provider { get; } = new SettingsProvider();
	}

	public class SettingsProvider
	{
		public Settings Settings { get; } = new Settings();

		// The values live in PlayerPrefs, which are read when asked for; nothing else to load.
		public void Load() { }

		public void Save() => PlayerPrefs.Save();
	}

	public class Settings
	{
		public object GetValue(string id) => PlayerPrefs.HasKey(id) ? PlayerPrefs.GetString(id) : null;

		public void SetValue(string id, string value) => PlayerPrefs.SetString(id, value);
	}

	// Marks a TMP_Dropdown that the settings UI drives itself.
	public class DropDownUGUIResolver : MonoBehaviour { }

	// Binds a TMP_InputField to the text setting ID: the field shows the setting, and each text the field takes
	// (typed, or set by the code) is saved as the setting.
	public class InputTextUGUIResolver : MonoBehaviour
	{
		public string ID;

		void Start()
		{
			var field = GetComponent<TMP_InputField>();
			var provider = SettingsInitializer.Instance.Provider;
			field.SetTextWithoutNotify(provider.Settings.GetValue(ID) as string ?? "");
			field.onValueChanged.AddListener(text =>
			{
				provider.Settings.SetValue(ID, text);
				provider.Save();
			});
		}
	}
}
