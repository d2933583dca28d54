/*
 * Exposes a project settings dialog reference that is assigned on the component.
 */
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using UI.Settings.SettingDialogs;
using UnityEngine;

namespace UI.Settings {
    public class SettingsUISystem : MonoBehaviour
    {
        public ProjectSettingsDialog ProjectSettingsDialog;

    }
}
