/*
 * Coordinates saving and loading of presets and projects for the current room. On each tick it
 * checks the save key and, when it fires, stores the active preset and then the project, showing a
 * dialog if the project write fails. LoadPreset checks the preset against the current room, shows
 * a loading page, awaits the importer, publishes the preset through ActivePresetLoaded and
 * refreshes light probes. LoadDefaultEmptyPreset is a coroutine that looks up an empty-room preset
 * for the current room and hands it to LoadPreset, with isLoading blocking overlapping runs.
 */
using System.Collections;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using Plugins.Spaghetti.GalreVik.Util.Attributes;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications;
using Plugins.GalreVik.BoxImporter;
using Zenject;
using Plugins;
using Systems;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.GalreVik.Scenes;
using Infrastructure.LoginAuthentication.Licensing;
using Infrastructure.LoginAuthentication;

namespace Manager
{
    [HotkeyListener]
    [UsedImplicitly]
    public class PersistenceManager : ITickable
    {
        /// <summary>
        /// Set with SetValueAndForceNotify, so subscribers are notified even when the same preset
        /// is loaded twice in a row.
        /// </summary>
        public ReactiveProperty<Preset> ActivePresetLoaded = new ReactiveProperty<Preset>();
        private readonly NotificationSystem notificationSystem;
        private readonly RoomSystem roomSystem;
        private readonly CreatePresetSystem createPresetSystem;
        private readonly ProjectSystem projectSystem;
        private readonly PresetImporter presetImporter;
        private readonly LightManager lightManager;
        private readonly BoxImporter boxImporter;
        private readonly BoxScenes boxScenes;
        private readonly SceneSystem sceneSystem;

        private readonly ActivePresetSystem activePresetSystem;
        private readonly PresetSystem presetSystem;
        private readonly UnsavedChangesSystem unsavedChangesSystem;
        /// <summary>
        /// Set and cleared only inside LoadDefaultEmptyPreset; a call made while it is true ends at
        /// once.
        /// </summary>
        private bool isLoading;
        private License license;

        [Inject]
        public PersistenceManager(RoomSystem roomSys, ProjectSystem projectSys, CreatePresetSystem createPresetSys, NotificationSystem notificationSys, PresetImporter presetImp, ActivePresetSystem presetSystemActive, PresetSystem presetsAll, BoxImporter boxImporter, BoxScenes boxScenes, SceneSystem sceneSystem, UnsavedChangesSystem unsavedChangesSystem, License license, LightManager lightManager)
        {
            this.roomSystem = roomSys;
            this.projectSystem = projectSys;
            this.createPresetSystem = createPresetSys;
            this.notificationSystem = notificationSys;
            this.presetImporter = presetImp;
            this.activePresetSystem = presetSystemActive;
            this.presetSystem = presetsAll;
            this.boxImporter = boxImporter;
            this.boxScenes = boxScenes;
            this.sceneSystem = sceneSystem;
            this.unsavedChangesSystem = unsavedChangesSystem;
            this.license = license;
            this.lightManager = lightManager;

            // Hands the project system a back-reference to this manager as soon as the container
            // builds it.
            projectSystem.PersistenceManager = this;
        }

        [HotkeyListener]
        public void Tick()
        {
            // Nothing happens on frames where the save key has not fired; on one press the preset
            // is saved first, then the project.
            if (!SmartKeys.GetUp.Save) return;

            SavePreset();
            SaveProject();
        }

        public void SavePreset()
        {
            if (activePresetSystem == null || activePresetSystem.Preset == null)
                return;

            // The active preset's articles go into the creator before Create, so the new preset
            // carries them.
            createPresetSystem.SetArticles(activePresetSystem.Preset.ArticleList);
            // With no stored preset, a unique name is derived from "Vorlage"; otherwise the active
            // preset's name is reused.
            Preset preset = createPresetSystem.Create(
                !activePresetSystem.HasPreset ? presetSystem.GetUniqueName("Vorlage") : activePresetSystem.Preset.Name);
            // A null result leaves the preset list and the active preset unchanged.
            if (preset != null)
            {
                presetSystem.AddPreset(preset);
                activePresetSystem.SetActive(preset);
            }
        }

        public void SaveProject()
        {
            // Projects are saved only under a full-version license; other licenses return without
            // notice.
            if (license.Type != LicenseType.FullVersion)
                return;

            if (projectSystem == null)
                return;

            try
            {
                projectSystem.Save();
            }
            catch (System.IO.IOException)
            {
                // Only IOException is caught; if the project already has a file the dialog names
                // its path, otherwise it reports that the project could not be created.
                notificationSystem.CreateDialog(projectSystem.Project.HasFile
                    ? Notifications.IO.FailedToWriteFile(projectSystem.Project.ProjectFilePath)
                    : Notifications.IO.FailedToCreateProject);
            }
        }

        [ContractAnnotation("null => halt")]
        public async void LoadPreset([NotNull] Preset preset)
        {
            // Per the contract annotation, a null preset halts here rather than returning.
            Requires.NotNull(preset);
            Requires.NotNull(roomSystem);
            Requires.NotNull(roomSystem.Room);

            if (!roomSystem.HasRoom)
            {
                notificationSystem.CreateDialog(
                    Notifications.Preset.ErrorLoadPresetNoRoom);
                return;
            }

            // The preset must be among the presets of the current room, so presets of another room
            // are refused with a dialog.
            if (!presetSystem.PresetsOfRoom(roomSystem.Room).Contains(preset))
            {
                notificationSystem.CreateDialog(
                    Notifications.Preset.ErrorLoadPresetDoesNotMatchScene);
                return;
            }

            // Returns before the loading page is shown, so no page is left open on this path.
            if (presetImporter == null)
                return;

            notificationSystem.ShowLoadingPage();

            await presetImporter.Import(preset);
            ActivePresetLoaded.SetValueAndForceNotify(preset);

            // Runs after the import finishes, so the probes reflect the newly placed objects.
            lightManager.UpdateProbes();

            notificationSystem.HideLoadingPage();
        }

        public IEnumerator LoadDefaultEmptyPreset(bool forceLoadAny = false)
        {
            // Ends the coroutine before the loading page or isLoading are touched.
            if (isLoading ||roomSystem == null || roomSystem.Room == null || presetSystem == null)
                yield break;

            notificationSystem.ShowLoadingPage();

            isLoading = true;
            Preset preset = new();
            string roomID = roomSystem.Room.Identifier;
            // Keys match "Leerer Raum_" or "leerer Raum_" plus the room identifier, with or
            // without ".json"; for room "A1", "Leerer Raum_A1.json" matches. With no match,
            // FirstOrDefault yields a default pair whose Value is null.
            preset = presetSystem.PresetsAsDictionary().Where(p => p.Key.Equals($"Leerer Raum_" + roomID) ||
                                                                   p.Key.Equals($"leerer Raum_" + roomID) ||
                                                                   p.Key.Equals($"leerer Raum_" + roomID + ".json") ||
                                                                   p.Key.Equals($"Leerer Raum_" + roomID + ".json"))
                .FirstOrDefault().Value;

            if (preset == null && forceLoadAny)
                preset = presetSystem.PresetsAsDictionary().Where(p => p.Value.ToString().Contains(roomSystem.Room.Identifier)).FirstOrDefault().Value;

            if (preset != null)
            {
                presetSystem.SetActive(preset);
                // Yields one frame at a time until the preset system reports an active preset.
                while (!presetSystem.HasActivePreset)
                    yield return null;

                // LoadPreset is async void, so its import continues after this call returns and
                // the coroutine goes on.
                LoadPreset(preset);
            }
            else if (forceLoadAny)
            {
                // Last fallback: the room's first preset; if the room has none, this is null and
                // LoadPreset's NotNull check applies.
                preset = presetSystem.PresetsOfRoom(roomSystem.Room).FirstOrDefault();
                presetSystem.SetActive(preset);
                LoadPreset(preset);
            }
            // Reached only when the coroutine completes, so the flag and loading page are reset
            // only then.
            isLoading = false;
            notificationSystem.HideLoadingPage();
            yield return null;
        }

        /// <summary>
        /// Calls are dropped at compile time unless DEBUG_PERSISTENCEMANAGER is defined.
        /// </summary>
        [Conditional("DEBUG_PERSISTENCEMANAGER")]
        private static void Log(string msg)
        {
        }
    }
}
