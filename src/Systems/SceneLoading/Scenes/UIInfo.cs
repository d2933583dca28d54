/*
 * Builds the fixed set of interface scenes once, through the injected factory, and groups them for
 * loading. Most scenes go into the public UI map keyed by scene name. The watermark is added there
 * only when the license is not the full version, and avatar creation goes into its own map. All()
 * then filters UI by license, and AvatarCreationScenes() hands out the avatar scenes on their own.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.LoginAuthentication.Licensing;
using Plugins.GalreVik.Scenes;
using Zenject;

namespace Systems.SceneLoading.Scenes
{
    public class UIInfo
    {
        /// <summary>
        /// Keyed by each scene's SceneName, so a second scene with the same name would replace the
        /// first entry instead of adding one.
        /// </summary>
        public readonly Dictionary<string, InterfaceScene> UI = new Dictionary<string, InterfaceScene>();
        /// <summary>
        /// Kept apart from UI so that All() never yields the avatar creation scene; it is reached
        /// only through AvatarCreationScenes().
        /// </summary>
        private readonly Dictionary<string, InterfaceScene> avatarCreation = new Dictionary<string, InterfaceScene>();

        private readonly License license;

        public readonly InterfaceScene MainInterface;
        public readonly InterfaceScene Background;
        public readonly InterfaceScene Toolbar;
        public readonly InterfaceScene Views;
        public readonly InterfaceScene DetailView;
        public readonly InterfaceScene MaterialDetailView;
        public readonly InterfaceScene Dialogs;
        public readonly InterfaceScene Watermark;
        public readonly InterfaceScene Export;
        public readonly InterfaceScene AvatarCreation;
        public readonly InterfaceScene Settings;

        [Inject]
        public UIInfo(InterfaceScene.Factory factory, License license)
        {
            this.license = license;
            MainInterface = factory.Create("MainInterface");
            UI[MainInterface.SceneName] = MainInterface;

            Background = factory.Create("Background");
            UI[Background.SceneName] = Background;

            Toolbar = factory.Create("Toolbar");
            UI[Toolbar.SceneName] = Toolbar;

            Views = factory.Create("Views");
            UI[Views.SceneName] = Views;

            Watermark = factory.Create("Watermark");
            // The field is set in every case, but only non-full licenses register the watermark
            // for loading.
            if (license.Type != LicenseType.FullVersion)
            {
                UI[Watermark.SceneName] = Watermark;
            }

            DetailView = factory.Create("DetailView");
            UI[DetailView.SceneName] = DetailView;

            MaterialDetailView = factory.Create("MaterialDetailView");
            UI[MaterialDetailView.SceneName] = MaterialDetailView;

            Dialogs = factory.Create("Dialogs");
            UI[Dialogs.SceneName] = Dialogs;

            AvatarCreation = factory.Create("AvatarCreation");
            avatarCreation[AvatarCreation.SceneName] = AvatarCreation;

            Export = factory.Create("Export");
            UI[Export.SceneName] = Export;

            Settings = factory.Create("Settings");
            UI[Settings.SceneName] = Settings;
        }

        /// <summary>
        /// For a full license the watermark is filtered out, though it was never added there, and
        /// Export stays in. For any other license the watermark is kept and Export is removed, so
        /// export is not loaded without the full version.
        /// </summary>
        public IEnumerable<InterfaceScene> All()
        {
            if (license.Type == LicenseType.FullVersion)
            {
                return UI.Values.Where(s => !s.SceneName.Equals(Watermark.SceneName));
            }

            return UI.Values.Where(s => !s.SceneName.Equals(Export.SceneName));
        }

        public IEnumerable<InterfaceScene> AvatarCreationScenes()
        {
            return avatarCreation.Values;
        }
    }
}
