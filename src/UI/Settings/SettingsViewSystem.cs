/*
 * Keeps the last registered SettingsView and forwards Show to it, hiding it on registration;
 * before any registration Show does nothing.
 */
namespace UI.Settings {
    public class SettingsViewSystem {
        
        private SettingsView view;

        public void RegisterDetailViewUISystem(SettingsView v) {
            view = v;
            Show(false);
        }

        public void Show(bool value) {
            view?.Show(value);
        }
        
    }
}
