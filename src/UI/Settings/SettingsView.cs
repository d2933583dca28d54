/*
 * Shows or hides the settings content panel, and fills the default-location field with a folder
 * picked in the injected file browser.
 */
using TMPro;
using UnityEngine;
using Zenject;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;

namespace UI.Settings {
    public class SettingsView : MonoBehaviour {

        public GameObject Content;

        public TMP_InputField DefaultLocationInputField;
        
        
        private SettingsViewSystem system;

        private IFileBrowserSystem fileBrowserSystem;

        [Inject]
        private void Inject(SettingsViewSystem settingsViewSystem, IFileBrowserSystem fileBrowserSystem) {
            system = settingsViewSystem;
            this.fileBrowserSystem = fileBrowserSystem;
            // Registering makes the system hide the panel at once, so the view starts hidden right
            // after injection.
            system.RegisterDetailViewUISystem(this);
        }

        public void Show(bool value) {
            Content.SetActive(value);
        }

        public void OpenFileBrowser() {
            // The callback replaces the field's text with the selected folder path.
            fileBrowserSystem.OpenFolder("Ordner auswählen", "", (s) => {
                DefaultLocationInputField.text = s;
            }, null);
        }
        
    }
}
