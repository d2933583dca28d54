// Stand-in for the Kamgam Settings Generator plug-in: the settings the user saved, kept in PlayerPrefs under their ids.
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
}
