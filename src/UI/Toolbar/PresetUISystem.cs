/*
 * Drives the toolbar controls for the presets of the current room: a dropdown listing them, a name
 * input field, and buttons for save, load, create, rename, delete, import and SVG export. Zenject
 * supplies the services through Inject, and Start then wires UniRx subscriptions that are disposed
 * with this component through AddTo. When a room is present, the dropdown holds a blank entry at
 * index 0 followed by the room's preset names, and picking an entry makes that preset active in
 * the preset system. The single save button acts as plain save, finish rename or finish create
 * depending on the action field, which BeginRenamePreset and BeginCreate switch and BeginSave
 * resets. Room and preset change events rebuild the dropdown through Refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using Manager;
using Plugins.GalreVik.Scenes;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.YesNoDialogs;
using Plugins.UISetExtensions;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace UI.Toolbar
{
    public class PresetUISystem : MonoBehaviour
    {
        // Dropdown to chose Preset from
        [SerializeField] private TMP_Dropdown choosePresetDropdown;
        // Preset Name InputField
        [SerializeField] private TMP_InputField presetNameInputField;
        // Save Preset Button
        [SerializeField] private Button savePresetButton;
        // Load Preset Button
        [SerializeField] private Button loadPresetButton;
        // New Preset Button
        [SerializeField] private Button newPresetButton;
        // Delete Preset Button
        [SerializeField] private Button deletePresetButton;
        // Rename Preset Button
        [SerializeField] private Button renamePresetButton;
        // Import Presets Button
        [SerializeField] private Button importPresetButton;
        // Export to SVG Button
        [SerializeField] private Button exportSVGPlanButton;
        // to disable the preset UI if no room is available
        [SerializeField] private CanvasGroup canvasGroup;

        /// <summary>
        /// Service references, set only by Inject; every handler below dereferences them, so they
        /// must be assigned before Start subscribes.
        /// </summary>
        private NotificationSystem notificationSystem;
        private PersistenceManager persistenceManager;
        private PresetSystem presetSystem;
        private RoomSystem roomSystem;
        private ProjectSystem projectSystem;
        private ExportManager exportManager;
        private SceneSystem sceneSystem;

        /// <summary>
        /// Decides which of the three save-button subscriptions handles a click; it starts as Save,
        /// BeginRenamePreset and BeginCreate switch it, and BeginSave switches it back.
        /// </summary>
        private CurrentAction action = CurrentAction.Save;

        public enum CurrentAction
        {
            Save,
            Rename,
            Create
        }

        /// <summary>
        /// Index 0 is the blank placeholder that Refresh inserts, so only values above 0 name a
        /// preset.
        /// </summary>
        private bool PresetSelected => choosePresetDropdown.value > 0;
        /// <summary>
        /// Counts every preset presetSystem holds, plus one for the placeholder; Select uses it as
        /// an upper bound on the dropdown index.
        /// </summary>
        private int NumberOfOptions => presetSystem.Count + 1;
        private int SelectedIndex => choosePresetDropdown.value;
        private string SelectedText => choosePresetDropdown.options[SelectedIndex].text;
        private List<TMP_Dropdown.OptionData> DropdownOptions => choosePresetDropdown.options;

        [Inject, UsedImplicitly]
        private void Inject(PersistenceManager persistenceMgr, ProjectSystem projectSys,
            PresetSystem presetSys, RoomSystem roomSys, NotificationSystem notificationSys, ExportManager exportManager,
            SceneSystem sceneSystem)
        {
            persistenceManager = persistenceMgr;
            notificationSystem = notificationSys;
            roomSystem = roomSys;
            projectSystem = projectSys;
            presetSystem = presetSys;
            this.exportManager = exportManager;
            this.sceneSystem = sceneSystem;
        }

        private void Start()
        {
            presetSystem.OnPresetsChanged()
                .Subscribe(OnAvailablePresetsChanged)
                .AddTo(this);

            presetSystem.OnActivePresetChanged()
                .Subscribe(OnPresetChanged)
                .AddTo(this);

            // Two subscriptions to the same room event: this one rebuilds the list, the next one
            // sets interactivity and resets the dropdown value.
            roomSystem.OnRoomChanged()
                .Subscribe(_ => { Refresh(); })
                .AddTo(this);

            roomSystem.OnRoomChanged()
                .Subscribe(OnRoomChanged)
                .AddTo(this);

            renamePresetButton.OnClickAsObservable()
                .Subscribe(_ => { BeginRenamePreset(); })
                .AddTo(this);

            importPresetButton.OnClickAsObservable()
                .Subscribe(_ => { ImportPresetsFromProject(); })
                .AddTo(this);

            newPresetButton.OnClickAsObservable()
                .Subscribe(_ => { BeginCreate(); })
                .AddTo(this);

            exportSVGPlanButton.OnClickAsObservable()
                .Subscribe(_ => { ExportSVG(); })
                .AddTo(this);

            // The three save-button subscriptions each test action when the click reaches them, so
            // the mode set by BeginRenamePreset, BeginCreate or BeginSave picks the handler.
            savePresetButton.OnClickAsObservable()
                .Where(_ => action.Equals(CurrentAction.Rename))
                .Subscribe(_ => { EndRename(); })
                .AddTo(this);

            savePresetButton.OnClickAsObservable()
                .Where(_ => action.Equals(CurrentAction.Create))
                .Subscribe(_ => { EndCreate(); })
                .AddTo(this);

            savePresetButton.OnClickAsObservable()
                .Where(_ => action.Equals(CurrentAction.Save))
                .Subscribe(_ => { Save(); })
                .AddTo(this);

            deletePresetButton.OnClickAsObservable()
                .Subscribe(_ => { Delete(); })
                .AddTo(this);

            loadPresetButton.OnClickAsObservable()
                .Subscribe(_ => { Load(); })
                .AddTo(this);

            // Every change of the dropdown value reaches Select, which turns the chosen entry into
            // the active preset.
            choosePresetDropdown.onValueChanged.AsObservable()
                .Subscribe(_ => { Select(); })
                .AddTo(this);
        }

        // import all dataset-files from project.7z
        private void ImportPresetsFromProject()
        {
            projectSystem.ImportPresetsFromFile();
        }

        private void Save()
        {
            persistenceManager.SavePreset();
            // The preset is written first and the project afterwards, then the list is rebuilt.
            persistenceManager.SaveProject();
            Refresh();
        }

        // Exports LayoutPlan as SVG
        private void ExportSVG()
        {
            exportManager.ExportLayoutPlanSVG();
        }

        private void OnRoomChanged(Room room)
        {
            // With no room, the whole preset panel stops accepting input.
            canvasGroup.interactable = room != null;
            // Assigning through the value property, unlike SetIndex, goes through the dropdown's
            // own setter, so this reset can reach Select.
            choosePresetDropdown.value = -1;
        }

        private void OnAvailablePresetsChanged(ReadOnlyDictionary<string, Preset> presets)
        {
            // Log is conditional, so this header and the per-key lines vanish unless
            // DEBUG_PRESETUISYSTEM is defined.
            Log($"--- AVAILABLE PRESETS ---");
            foreach (string key in presets.Keys)
            {
                Log(key);
            }

            // Compares the shown texts, placeholder included, with the preset keys; for options
            // "", "A" and keys {"A"}, the counts are 2 and 1, so Refresh runs.
            var current = new HashSet<string>(DropdownOptions.Select(o => o.text));
            if (DropdownOptions.Count != presets.Keys.Count ||
                current.Any(key => !presets.ContainsKey(key)) ||
                presets.Keys.Any(key => !current.Contains(key)))
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            // Clearing first means that with no room the dropdown stays empty instead of keeping
            // the previous room's names.
            ClearDropdown();

            if (!roomSystem.HasRoom || roomSystem.Room == null)
            {
                return;
            }

            Preset[] presets = presetSystem.PresetsOfRoom(roomSystem.Room).ToArray();
            // The blank placeholder must come first so that index 0 stays the "no preset" entry
            // that Select and PresetSelected rely on.
            DropdownOptions.Add(new TMP_Dropdown.OptionData(""));
            DropdownOptions.AddRange(presets.Select(preset => new TMP_Dropdown.OptionData(preset.Name)));

            // The selection is restored only when the active preset belongs to this room;
            // FindIndex matches the first option whose text equals the active name.
            if (presetSystem.HasActivePreset && presets.Any(p => p.Name.Equals(presetSystem.ActivePresetName)))
            {
                int index = DropdownOptions.FindIndex(o => o.text.Equals(presetSystem.ActivePresetName));
                SetIndex(index);
            }
        }

        /// <summary>
        /// Refresh already reselects a still-active preset; the rest handles a cleared preset or
        /// one whose name is looked up again.
        /// </summary>
        private void OnPresetChanged(Preset preset)
        {
            Refresh();
            // A null preset means none is active, so any selection above the placeholder is
            // dropped.
            if (preset == null)
            {
                Refresh();
                if (PresetSelected || choosePresetDropdown.value > 0)
                {
                    SetIndex(-1);
                }

                return;
            }

            // If the preset is not in this room's list, FindIndex gives -1 and the selection left
            // by Refresh stays.
            int index = DropdownOptions.FindIndex(o => o.text.Equals(preset.Name));
            if (index >= 0)
            {
                SetIndex(index);
            }
        }

        private void ClearDropdown()
        {
            if (choosePresetDropdown == null)
            {
                return;
            }

            choosePresetDropdown.ClearOptions();
            // After clearing there are no options, so the index goes to -1 and the caption text is
            // blanked explicitly so no old name stays visible.
            choosePresetDropdown.Set(-1);
            choosePresetDropdown.RefreshShownValue();
            choosePresetDropdown.captionText.text = "";
        }

        private void SetIndex(int index)
        {
            // RefreshShownValue afterwards updates the caption to the option at the new index.
            choosePresetDropdown.Set(index);
            choosePresetDropdown.RefreshShownValue();
        }

        /// <summary>
        /// Rename needs an active preset, an in-range dropdown index and a shown name equal to the
        /// active name; only then is the dropdown swapped for the input field, the other buttons
        /// locked, and the save button put into Rename mode.
        /// </summary>
        private void BeginRenamePreset()
        {
            if (!presetSystem.HasActivePreset)
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorRenameNoPreset);
                return;
            }

            if (choosePresetDropdown.value < 0 || choosePresetDropdown.value >= choosePresetDropdown.options.Count)
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorRenameNoPreset);
                return;
            }

            if (!choosePresetDropdown.options[choosePresetDropdown.value].text.Equals(presetSystem.ActivePresetName))
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorRenamePresetNameMismatch);
                return;
            }

            choosePresetDropdown.gameObject.SetActive(false);
            presetNameInputField.gameObject.SetActive(true);
            loadPresetButton.interactable = false;
            renamePresetButton.interactable = false;
            deletePresetButton.interactable = false;
            newPresetButton.interactable = false;
            action = CurrentAction.Rename;
            SelectPresetInputField();
        }

        /// <summary>
        /// Runs from the save button in Create mode; an empty name is refused and the UI stays in
        /// create mode.
        /// </summary>
        private void EndCreate()
        {
            if (string.IsNullOrEmpty(presetNameInputField.text))
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorCreateNameEmpty);
                return;
            }

            Preset presetNew = presetSystem.Create(presetNameInputField.text, null);
            // A name the preset system counts as default is replaced by a unique name built from
            // "Vorlage".
            if (presetSystem.IsDefaultPreset(presetNew))
            {
                presetNew.Name = presetSystem.GetUniqueName("Vorlage");
            }

            // On a name clash the user must confirm an overwrite; the existing preset is fetched
            // by the typed text in the current room, so roomSystem.Room must be set here.
            if (presetSystem.Contains(presetNew.Name))
            {
                //overwrite
                Preset presetOld = presetSystem.Get(presetNameInputField.text, roomSystem.Room.Identifier);
                // The dialog labels the preset by its box file name, or its scene file name when
                // that is empty; for preset A with box file b it shows "A (b)".
                string dest = !string.IsNullOrEmpty(presetOld.BoxFileName) ? presetOld.BoxFileName : presetOld.SceneFileName;
                string existing = presetOld.Name + " ("+ dest + ")";
                notificationSystem.CreateDialog(YesNoDialogs.Preset.ConfirmOverwrite(existing,
                    () => OnConfirmOverwritePreset(presetNew, presetOld), null));
            }
            else
            {
                // Without a clash the new preset is added and made active, then BeginSave restores
                // the normal UI and Save mode before the project is written.
                presetSystem.AddPreset(presetNew);
                presetSystem.SetActive(presetNew);
                BeginSave();
                persistenceManager.SaveProject();
            }
        }

        /// <summary>
        /// Shared overwrite step for create and rename: the old preset is removed by name and room,
        /// and the new one added, saved and listed; it does not make the new preset active.
        /// </summary>
        private void OnConfirmOverwritePreset(Preset presetNew, Preset presetOld)
        {
            presetSystem.Remove(presetOld.Name, presetOld.RoomName);
            presetSystem.AddPreset(presetNew);
            BeginSave();
            persistenceManager.SaveProject();
            Refresh();
        }

        /// <summary>
        /// Repeats the rename checks of BeginRenamePreset when the user confirms the new name.
        /// </summary>
        private void EndRename()
        {
            if (!presetSystem.HasActivePreset)
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorRenameNoPreset);
                return;
            }

            if (choosePresetDropdown.value < 0 || choosePresetDropdown.value >= choosePresetDropdown.options.Count)
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorRenameNoPreset);
                return;
            }

            if (!choosePresetDropdown.options[choosePresetDropdown.value].text.Equals(presetSystem.ActivePresetName))
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorRenamePresetNameMismatch);
                return;
            }

            Preset presetNew = presetSystem.Create(presetNameInputField.text, null);
            if (presetSystem.IsDefaultPreset(presetNew))
            {
                presetNew.Name = presetSystem.GetUniqueName("Vorlage");
            }
            
            if (presetSystem.Contains(presetNew.Name))
            {
                //overwrite
                Preset presetOld = presetSystem.Get(presetNameInputField.text, roomSystem.Room.Identifier);
                string dest = !string.IsNullOrEmpty(presetOld.BoxFileName) ? presetOld.BoxFileName : presetOld.SceneFileName;

                string existing = presetOld.Name + " (" + dest + ")";
                // The active name is captured now, so the dialog callback removes the preset that
                // was being renamed even if the active preset changes meanwhile.
                string activeName = presetSystem.ActivePresetName;
                notificationSystem.CreateDialog(YesNoDialogs.Preset.ConfirmOverwrite(existing,
                    () =>
                    {
                        // When the preset being renamed is itself the one overwritten,
                        // OnConfirmOverwritePreset already removes it, so it is removed here only
                        // when the names differ.
                        if (!activeName.Equals(presetOld.Name))
                        {
                            presetSystem.Remove(activeName, roomSystem.Room.Identifier);
                        }
                        OnConfirmOverwritePreset(presetNew, presetOld);
                        presetSystem.SetActive(presetNew);
                    }, null));
                // Declining the dialog leaves the UI in rename mode, since only the confirm path
                // reaches BeginSave.
                return;
            }
            
            // Removing the old active preset before adding the new one makes the rename a
            // replacement rather than a copy.
            if (presetSystem.HasActivePreset)
            {
                presetSystem.Remove(presetSystem.ActivePresetName, roomSystem.Room.Identifier);
            }
            
            presetSystem.AddPreset(presetNew);
            presetSystem.SetActive(presetNew);

            BeginSave();
            persistenceManager.SaveProject();
            Refresh();
        }

        /// <summary>
        /// Undoes BeginCreate and BeginRenamePreset: dropdown shown, input hidden, buttons enabled;
        /// passing false keeps the current action.
        /// </summary>
        private void BeginSave(bool setSave = true)
        {
            choosePresetDropdown.gameObject.SetActive(true);
            presetNameInputField.gameObject.SetActive(false);
            loadPresetButton.interactable = true;
            renamePresetButton.interactable = true;
            deletePresetButton.interactable = true;
            newPresetButton.interactable = true;

            if (setSave)
                action = CurrentAction.Save;
        }

        private void BeginCreate()
        {
            choosePresetDropdown.gameObject.SetActive(false);
            presetNameInputField.gameObject.SetActive(true);
            loadPresetButton.interactable = false;
            renamePresetButton.interactable = false;
            deletePresetButton.interactable = false;
            newPresetButton.interactable = false;
            action = CurrentAction.Create;
            SelectPresetInputField();
        }

        /// <summary>
        /// Asks for confirmation only when a preset is active; the removal happens in
        /// OnConfirmDelete.
        /// </summary>
        public void Delete()
        {
            if (!presetSystem.HasActivePreset)
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorDeleteNoPreset);
                return;
            }

            notificationSystem.CreateDialog(YesNoDialogs.Preset.ConfirmDelete(OnConfirmDelete, null));
        }

        private void OnConfirmDelete()
        {
            // The active preset is removed for the current room before the room check below.
            presetSystem.Remove(presetSystem.ActivePresetName, roomSystem.Room.Identifier);
            
            // Without a room the active preset is just cleared, and no save or refresh happens.
            if (!roomSystem.HasRoom)
            {
                presetSystem.ClearActivePreset();
                return;
            }
            
            persistenceManager.SaveProject();
            Refresh();
        }

        /// <summary>
        /// Turns a dropdown selection into the active preset; the placeholder or a negative index
        /// clears it.
        /// </summary>
        private void Select()
        {
            if (SelectedIndex <= 0)
            {
                presetSystem.ClearActivePreset();
                return;
            }

            // Indices at or beyond presets plus placeholder are ignored.
            if (SelectedIndex >= NumberOfOptions)
            {
                return;
            }

            string select = choosePresetDropdown.options[choosePresetDropdown.value].text;
            var preset = presetSystem.Get(select, roomSystem.Room.Identifier);
            // When the lookup in the current room gives a preset with no room name, it is retried
            // with the old room id of the current scene, which is null unless that scene is an
            // AddressableScene.
            if (preset.RoomName == null)
            {
                preset = presetSystem.Get(select, (sceneSystem.CurrentScene as AddressableScene)?.SceneReference.OldRoomId);
            }

            if (preset != null)
            {
                presetSystem.SetActive(preset);
            }
        }

        private void Load()
        {
            if (!presetSystem.HasActivePreset)
            {
                notificationSystem.CreateDialog(Notifications.Preset.ErrorLoadPresetNoPreset);
                return;
            }

            // Loading requires both the active flag and a non-null preset before the persistence
            // manager applies it.
            if (presetSystem.ActivePreset != null)
            {
                persistenceManager.LoadPreset(presetSystem.ActivePreset);
            }
        }

        private void SelectPresetInputField()
        {
            // Gives the input field focus so typing goes straight into it; nothing happens when no
            // EventSystem exists.
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(presetNameInputField.gameObject);
            }
        }

        /// <summary>
        /// Calls to this method, including evaluation of their arguments, are compiled only when
        /// DEBUG_PRESETUISYSTEM is defined.
        /// </summary>
        [Conditional("DEBUG_PRESETUISYSTEM")]
        private static void Log(string msg)
        {
        }
    }
}
