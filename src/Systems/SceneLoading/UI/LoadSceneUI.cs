/*
 * Drives the scene selection panel: a dropdown of available scenes, box import and deletion,
 * project buttons limited by license, and the room light controls. Inject stores the systems and
 * mirrors loaded light settings into the controls. Start then gates the project buttons by
 * license, binds every other control and signals OnInitDone. Dropdown entry 0 is a blank option
 * meaning "no scene", so entry i stands for AvailableScenes[i - 1]. Each unload or load locks the
 * canvas group until its observable completes.
 */
using Preset = Systems.Persistence.MessagePacks.Preset;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Infrastructure.LoginAuthentication.Licensing;
using JetBrains.Annotations;
using Main.Galmeno.Manager.Region;
using Plugins;
using Plugins.GalreVik;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Scenes;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Plugins.UISetExtensions;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using static Plugins.Spaghetti.GalreVik.Util.FileExtensions.FileExtensions;
using static Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Confirmations.Confirmations.IO;
using static Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.YesNoDialogs.YesNoDialogs;
using Object = UnityEngine.Object;

namespace Systems.SceneLoading.UI
{
    public class LoadSceneUI : Infrastructure.ReactiveBindings.UI.Presenter, IHideTrigger
    {
        [FormerlySerializedAs("canvasGroup")] [SerializeField]
        private CanvasGroup CanvasGroup;

        [FormerlySerializedAs("chooseSceneDropdown")] [SerializeField]
        private TMP_Dropdown ChooseSceneDropdown;

        [FormerlySerializedAs("loadBoxButton")] [SerializeField]
        private Button LoadBoxButton;

        [FormerlySerializedAs("loadProjectButton")] [SerializeField]
        private Button LoadProjectButton;

        [FormerlySerializedAs("deleteBoxSceneButton")] [SerializeField]
        private Button DeleteBoxSceneButton;

        [FormerlySerializedAs("createProjectButton")] [SerializeField]
        private Button CreateProjectButton;

        [SerializeField] private Toggle SwitchRoomSettingsToggle;

        [SerializeField] private GameObject roomSettings;
        [SerializeField] private Slider ambientLightSlider;
        [SerializeField] private Toggle leadLightToggle;
        [SerializeField] private Toggle fillLightToggle;

        private SceneSystem sceneSystem;
        private Plugins.Spaghetti.GalreVik.UI.Notifications.NotificationSystem notificationSystem;
        private ProjectSystem projectSystem;
        private IFileBrowserSystem fileBrowser;
        private RoomSystem roomSystem;
        private BoxImporter boxImporter;
        /// <summary>
        /// Emits true once, after Start has finished binding; a plain Subject does not replay, so
        /// only subscribers present at that moment see it.
        /// </summary>
        private readonly Subject<bool> doneBinding = new Subject<bool>();
        private UnsavedChangesSystem unsavedChangesSystem;
        private Manager.LifecycleManager lifecycleManager;
        private BoxScenes boxScenes;
        private SignalBus signalBus;
        private Systems.Persistence.Presets.PresetSystem presetSystem;
        private Manager.PersistenceManager persistenceManager;
        private Manager.DoUndoManager doUndoManager;
        private Manager.LightManager lightManager;
        private Main.Galmeno.Manager.Region.RegionManager regionManager;
        private const string OpenBoxFileBrowserTitle = "Box öffnen";
        /// <summary>
        /// Set false only while boxImporter.Import runs; the import coroutine waits on it before it
        /// ends.
        /// </summary>
        private bool finishedLoadingBoxFile = true;
        private IFileSystem fileSystem;
        private License license;
        /// <summary>
        /// PlayerPrefs key that holds the parent directory of the last box file that was actually
        /// loaded or confirmed for overwrite.
        /// </summary>
        private const string LastOpenedBoxLocationKey = "LastOpenedBoxLocation";

        public IObservable<bool> OnInitDone()
        {
            return doneBinding.AsObservable();
        }

        [Inject]
        [UsedImplicitly]
        private void Inject(ProjectSystem projectSys, SceneSystem scs, RoomSystem roomSys,
            Plugins.Spaghetti.GalreVik.UI.Notifications.NotificationSystem notificationSys, IFileBrowserSystem fileBrowserSys,
            BoxImporter boxImp, UnsavedChangesSystem unsavedChangesSys,
            Manager.LifecycleManager lifecycleMgr, BoxScenes boxes,
            Manager.PersistenceManager persistenceMgr,
            IFileSystem fileSys, Manager.DoUndoManager doUndoMgr, License license, Manager.LightManager lightMgr,
            RegionManager regionManager, Systems.Persistence.Presets.PresetSystem presetSystem)
        {
            sceneSystem = scs;
            projectSystem = projectSys;
            notificationSystem = notificationSys;
            fileBrowser = fileBrowserSys;
            boxImporter = boxImp;
            roomSystem = roomSys;
            unsavedChangesSystem = unsavedChangesSys;
            lifecycleManager = lifecycleMgr;
            boxScenes = boxes;
            persistenceManager = persistenceMgr;
            fileSystem = fileSys;
            doUndoManager = doUndoMgr;
            this.license = license;
            lightManager = lightMgr;
            this.regionManager = regionManager;
            this.presetSystem = presetSystem;

            // AddTo ties the subscription to this component's lifetime.
            lightManager.OnLightSettingsLoaded.Subscribe(UpdateLightSettingsUI).AddTo(this);
        }

        private async void Start()
        {
            // The license check comes before Bind and the done signal, so the project buttons are
            // either wired or disabled by the time listeners learn that init is done.
            CheckLicense();

            Bind();
            doneBinding.OnNext(true);
        }

        private void UpdateLightSettingsUI(LightSetting lightSetting)
        {
            // The WithoutNotify setters keep settings loaded from elsewhere from firing the change
            // handlers, which would push the same values back into lightManager.
            leadLightToggle.SetIsOnWithoutNotify(lightSetting.KeyLightIsOn);
            fillLightToggle.SetIsOnWithoutNotify(lightSetting.FillLightIsOn);
            ambientLightSlider.SetValueWithoutNotify(lightSetting.AmbientLightIntensity);
        }

        private void CheckLicense()
        {
            if (license.Type != LicenseType.FullVersion)
            {
                DisableFullversionFunctionality();
                return;
            }

            BindFullversionFunctionality();
        }

        private void DisableFullversionFunctionality()
        {
            // Without the full version these buttons stay disabled and never get click handlers.
            LoadProjectButton.interactable = false;
            CreateProjectButton.interactable = false;
        }

        private void BindFullversionFunctionality()
        {
            OnClick(LoadProjectButton).Call(OpenProjectFromFile);
            OnClick(CreateProjectButton).Call(OpenCreateProjectFileBrowser);
        }

        private void Bind()
        {
            OnClick(LoadBoxButton).Call(() => StartCoroutine(OpenBoxImportFileBrowser()));
            OnClick(DeleteBoxSceneButton).Call(DeleteBoxScene);
            OnChange(sceneSystem.OnSceneChanged).Call(SetDropdownValue);
            OnChange(sceneSystem.OnAvailableScenesChanged).Call(UpdateDropdown);
            OnChange(ChooseSceneDropdown).Call(LoadSceneByIndex);
            OnChange(roomSystem.OnRoomChanged()).Call(OnRoomChanged);
            OnChange(ambientLightSlider).Call(OnAmbientLightChanged);
            OnChange(leadLightToggle).Call(OnLeadLightChanged);
            OnChange(fillLightToggle).Call(OnFillLightChanged);
        }

        private void OpenProjectFromFile()
        {
            StartCoroutine(projectSystem.OpenProjectFromFile(null, null));
        }

        private void OpenCreateProjectFileBrowser()
        {
            sceneSystem.SetAvailableScenes(sceneSystem.AvailableScenes);
            projectSystem.OpenCreateProjectFileBrowser(null, null);
        }

        private void DeleteBoxScene()
        {
            // Only a loaded box room whose box name is still registered in boxScenes can be
            // deleted; every other case returns silently.
            if (!roomSystem.HasRoom || !sceneSystem.HasScene) return;

            var box = sceneSystem.CurrentScene.GetRoom().GetComponent<BoxRoom>().Box;
            if (box == null ||
                !boxScenes.Scenes.Keys.Contains(box.Name))
            {
                return;
            }

            // The scene is unloaded before its box is removed, so the scene being dropped is never
            // still the current one.
            sceneSystem.UnloadScene();
            boxScenes.Remove(box.Name);

            foreach (KeyValuePair<string, Preset> presetPair in presetSystem.PresetsAsDictionary())
            {
                Preset preset = presetPair.Value;
                // Presets are linked to the box by FileName, while boxScenes is keyed by Name.
                if (preset.RoomName == box.FileName)
                    presetSystem.Remove(preset.Name, box.FileName);
            }

            // The project is saved after the removals, and the available scenes are then pushed
            // again so the dropdown rebuilds.
            persistenceManager.SaveProject();
            sceneSystem.SetAvailableScenes(sceneSystem.AvailableScenes);
        }

        // LIGHT --------------
        private void OnAmbientLightChanged(float value)
        {
            lightManager.ChangeAmbientLightIntensity(value);
        }

        private void OnFillLightChanged(bool isOn)
        {
            lightManager.SwitchFillLight(isOn);
        }

        private void OnLeadLightChanged(bool isOn)
        {
            lightManager.SwitchKeyLight(isOn);
        }

        // ---------------

        private void OnRoomChanged(Room room)
        {
            // A null room leaves the delete button and the room settings in their previous state.
            if (room == null) return;

            BoxRoom boxRoom = room.GetComponent<BoxRoom>();
            bool roomIsBox = boxRoom != null;

            // Room is non-null at this point, so the result rests on roomIsBox alone.
            DeleteBoxSceneButton.interactable = room != null & roomIsBox;

            if (roomIsBox)
            {
                // Entering a box room resets the lighting to 0.5 ambient with key and fill lights
                // on; ShowRoomSettigs sets the controls to the same values.
                lightManager.ChangeAmbientLightIntensity(.5f);
                lightManager.SwitchKeyLight(true);
                lightManager.SwitchFillLight(true);
                ShowRoomSettigs();
                return;
            }
            HideRoomSettings();
        }


        private void ShowRoomSettigs()
        {
            roomSettings.SetActive(true);
            SwitchRoomSettingsToggle.gameObject.SetActive(true);
            ambientLightSlider.Set(.5f, true);
            // Assigning isOn, unlike SetIsOnWithoutNotify, raises onValueChanged when the value
            // changes.
            leadLightToggle.isOn = true;
            fillLightToggle.isOn = true;
        }

        private void HideRoomSettings()
        {
            SwitchRoomSettingsToggle.gameObject.SetActive(false);
            roomSettings.SetActive(false);
        }

        private void Lock() => CanvasGroup.interactable = false;
        private void Unlock() => CanvasGroup.interactable = true;

        private void LoadSceneByIndex(int index)
        {
            // The dropdown is set to -1 when no scene is current, and that index changes nothing.
            if (index < 0) return;

            // Undo history and lifecycle objects are cleared before any unload or load, so nothing
            // from the old scene survives into the new one.
            doUndoManager.Clear();
            lifecycleManager.DestroyAll();
            if (index == 0)
            {
                Lock();
                Bind(sceneSystem.UnloadScene()).OnComplete(Unlock);
                return;
            }

            // The blank first option shifts indices by one; for example, index 3 loads
            // AvailableScenes[2].
            var scene = sceneSystem.AvailableScenes[index - 1];
            Lock();
            Bind(sceneSystem.LoadScene(scene, true)).OnComplete(Unlock);
        }

        private void SetDropdownValue(IRoomScene scene)
        {
            if (scene == null)
            {
                ChooseSceneDropdown.Set(-1);
            }
            else
            {
                // Matching is by display name, so the first option with an equal text wins; no
                // match gives -1, the same as no scene.
                var index = ChooseSceneDropdown.options.FindIndex(o => o.text.Equals(scene.GetDisplayName()));
                ChooseSceneDropdown.Set(index);
            }

            ChooseSceneDropdown.RefreshShownValue();
        }

        private void UpdateDropdown(List<IRoomScene> scenes)
        {
            // I painfully tested this and for whatever reason we need to first clear
            // the dropdowns .options list first and only then set a new value. Otherwise 
            // the dropdown may not show the correct value (if we load a scene with
            // the same name as the previous one).
            ChooseSceneDropdown.options.Clear();

            // The leading blank option is entry 0, which LoadSceneByIndex treats as an unload.
            List<TMP_Dropdown.OptionData> optionalInternal = new List<TMP_Dropdown.OptionData>
            {
                new TMP_Dropdown.OptionData("")
            };

            var options = optionalInternal;
            options.AddRange(scenes.Select(scene => new TMP_Dropdown.OptionData(scene.GetDisplayName())));
            ChooseSceneDropdown.options = options;

            // The index has to be set again because replacing the options does not keep the
            // selection tied to the current scene.
            UpdateIndex();
            ChooseSceneDropdown.RefreshShownValue();
        }

        private void UpdateIndex()
        {
            if (!sceneSystem.HasScene)
            {
                ChooseSceneDropdown.Set(-1);
                return;
            }

            var current = sceneSystem.CurrentScene.GetDisplayName();
            var index = ChooseSceneDropdown.options.FindIndex(o => o.text.Equals(current));
            // A missing entry is only logged; the -1 is still applied, which leaves the dropdown
            // showing no selection.
            if (index == -1)
            {
                UnityEngine.Debug.LogError($"Did not find {current} in Dropdown.options");
            }

            ChooseSceneDropdown.Set(index);
        }

        private IEnumerator OpenBoxImportFileBrowser()
        {
            notificationSystem.ShowLoadingPage();
            // Waiting for the end of the frame lets the loading page draw before the file browser
            // call runs.
            yield return new WaitForEndOfFrame();

            fileBrowser.OpenFile(OpenBoxFileBrowserTitle, GetLastOpenedBoxLocation(),
                Plugins.Spaghetti.GalreVik.Util.FileExtensions.FileExtensions.Box, OnBoxFileSelected,
                () => { notificationSystem.HideLoadingPage(); });
            yield return new WaitUntil(() => finishedLoadingBoxFile);
        }

        private string GetLastOpenedBoxLocation()
        {
            // Without a stored location, the browser starts in the file system's default writeable
            // directory.
            if (!PlayerPrefs.HasKey(LastOpenedBoxLocationKey)) return fileSystem.GetDefaultWriteableDirectory();

            return PlayerPrefs.GetString(LastOpenedBoxLocationKey);
        }

        private void OnBoxFileSelected(string path)
        {
            finishedLoadingBoxFile = false;
            Box box = boxImporter.Import(path);
            finishedLoadingBoxFile = true;

            // A failed import shows a read error and does not store the folder as the last
            // location.
            if (box == null)
            {
                notificationSystem.CreateDialog(ErrorReadFile(path));
                return;
            }

            // An existing box name asks before overwriting, and the folder is remembered only if
            // the user confirms.
            if (boxScenes.Contains(box.Name))
            {
                notificationSystem.CreateDialog(FileExistsOverwrite(box.Name, () =>
                {
                    OnConfirmLoadBox(box);
                    PlayerPrefs.SetString(LastOpenedBoxLocationKey, Directory.GetParent(path).FullName);
                }, null));
                return;
            }

            OnConfirmLoadBox(box);
            PlayerPrefs.SetString(LastOpenedBoxLocationKey, Directory.GetParent(path).FullName);
        }

        private void OnConfirmLoadBox(Box box)
        {
            // Runs the same reset as a dropdown load before the box scene is registered.
            lifecycleManager.DestroyAll();
            doUndoManager.Clear();

            boxScenes.Add(box);

            var scene = boxScenes.Get(box.Name);

            // The scene is removed and added again so that it appears once, at the end of the
            // list.
            if (sceneSystem.AvailableScenes.Contains(scene))
            {
                sceneSystem.AvailableScenes.Remove(scene);
            }

            sceneSystem.AvailableScenes.Add(scene);

            Lock();
            // An existing scene is unloaded first, and the load starts only when that unload
            // completes; Unlock waits for the load.
            if (sceneSystem.HasScene)
            {
                Bind(sceneSystem.UnloadScene()).OnComplete(() =>
                {
                    Bind(sceneSystem.LoadScene(scene, true)).OnComplete(Unlock);
                });
            }
            else
            {
                Bind(sceneSystem.LoadScene(scene, true)).OnComplete(Unlock);
            }

            // The dropdown is rebuilt right away, before the load completes, from the list that
            // was just changed.
            UpdateDropdown(sceneSystem.AvailableScenes);
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to Log are left out unless the
        /// DEBUG_LOADSCENEUISYSTEM symbol is defined.
        /// </summary>
        [Conditional("DEBUG_LOADSCENEUISYSTEM")]
        private static void Log(string msg)
        {
        }
    }
}
