/*
 * Entry point for preset handling. It owns a PresetMap and passes storage, lookup and renaming on
 * to it, while ActivePresetSystem tracks the active preset and CreatePresetSystem builds new
 * snapshots. The constructor gives the map the scene system so that name-and-scene lookups work. A
 * preset must be in the map before SetActive accepts it. On the VR platform, a fixed set of
 * default presets cannot be removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Plugins.GalreVik.Scenes;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using Plugins.Spaghetti.GalreVik.Util.Info;
using Main.Galmeno.Application.Model.Behaviour;
using Systems.Persistence.MessagePacks;
using UniRx;
using Zenject;
using Logger = Plugins.Spaghetti.GalreVik.Util.Log.Log;

#pragma warning disable 0618

namespace Systems.Persistence.Presets {
    [UsedImplicitly]
    public class PresetSystem {
        private readonly ActivePresetSystem activePresetSystem;
        private readonly CreatePresetSystem createPresetSystem;
        private readonly SceneSystem sceneSystem;
        private readonly PresetMap presetMap = new PresetMap();

        [Inject]
        public PresetSystem(ActivePresetSystem activePresetSystem, CreatePresetSystem createPresetSystem, SceneSystem sceneSystem) {
            this.activePresetSystem = activePresetSystem;
            this.createPresetSystem = createPresetSystem;
            this.sceneSystem = sceneSystem;
            presetMap.sceneSystem = sceneSystem;
        }

        public Dictionary<string, Preset> PresetsAsDictionary() {
            return presetMap.Clone();
        }

        public IEnumerable<Preset> PresetsOfRoom(Room room) {
            // A preset belongs to the room either through IsOf or because its room name matches
            // the current scene. When the current scene is not an AddressableScene, the scene name
            // passed on is null.
            return presetMap.Where(p => p.IsOf(room) || ComparePresetRoomNameAndSceneName(sceneSystem, p, (sceneSystem.CurrentScene as AddressableScene)?.SceneReference.SceneName));
        }

        /// <summary>
        /// Looks up the AddressableScene for sceneName and returns false if none is found. It then
        /// tries three checks in order: the scene name equals the preset's room when the scene has
        /// an old room ID; a loose text match when the old ID differs from the scene name; and
        /// finally the old room ID equals the preset's room.
        /// </summary>
        public static bool ComparePresetRoomNameAndSceneName(SceneSystem sceneSystem, Preset preset, string sceneName) {
            var addressableScene = sceneSystem.AddressableScenes.Find(s => s.SceneReference.SceneName == sceneName);
            if (addressableScene == null) { return false; }
            var isEqual = !string.IsNullOrEmpty(addressableScene.SceneReference.OldRoomId) && addressableScene.SceneReference.SceneName == preset.RoomName;
            if (!isEqual && addressableScene.SceneReference.OldRoomId != addressableScene.SceneReference.SceneName) {
                // The scene name is lower-cased with "strasse" changed to "straße" and must
                // contain the room name, also lower-cased and with spaces removed. For example,
                // scene "GrosserSaal" matches room "Grosser Saal".
                isEqual = sceneName.ToLower().Replace("strasse", "straße").Contains(preset.RoomName.ToLower().Replace(" ", ""));
            }
            if (!isEqual) {
                isEqual = addressableScene.SceneReference.OldRoomId == preset.RoomName;
            }
            return isEqual;
        }

        public IObservable<ReadOnlyDictionary<string, Preset>> OnPresetsChanged() {
            return presetMap.OnChange();
        }

        public IObservable<Preset> OnActivePresetChanged() {
            return activePresetSystem.OnChange();
        }

        /// <summary>
        /// If there is an active preset, its articles are passed to the creator first, so the new
        /// preset carries them. Without an active preset, the creator reuses the last list it was
        /// given.
        /// </summary>
        public Preset Create(string name = "Vorlage", Room room = null) {
            if (activePresetSystem.Preset != null) {
                createPresetSystem.SetArticles(activePresetSystem.Preset.ArticleList);
            }
            return createPresetSystem.Create(name, room);
        }

        public void SetPresets(IEnumerable<Preset> presets) {
            presetMap.Set(presets);
        }

        public bool Contains(string presetName) {
            return presetMap.Contains(presetName);
        }

        public void AddPreset(Preset preset) {
            presetMap.Add(preset);
        }

        public Preset Get(string presetName, string roomName) {
            return presetMap.Get(presetName, roomName);
        }

        public void Rename(string nameBefore, string nameAfter) {
            presetMap.Rename(nameBefore, nameAfter);
        }

        public void RenameRoomName(Preset preset, string roomName) {
            presetMap.RenameRoomName(preset, roomName);
        }

        public void Remove(string presetName, string roomName) {
            // Get resolves the preset first, and on VR a default preset name blocks its removal.
            if (!IsDefaultPreset(Get(presetName, roomName))) {
                presetMap.Remove(presetName, roomName);
            }
        }

        public void Clone(Preset preset) {
            presetMap.Clone(preset);
        }

        public void Clear() {
            presetMap.Clear();
        }

        public void ClearActivePreset() {
            activePresetSystem.Clear();
        }

        public void SetActive(Preset preset) {
            // Requires fails when no preset of this name exists in the map for any room.
            Requires.True(Contains(preset.Name), "Use presetManager.Set or .Add before SetActive");
            activePresetSystem.SetActive(preset);
        }

        public string ActivePresetName
        {
            // Reads Name from the active preset directly, so check HasActivePreset before using
            // it.
            get { return activePresetSystem.Preset.Name; }
        }

        public Preset ActivePreset
        {
            get { return activePresetSystem.Preset; }
        }

        public bool HasActivePreset
        {
            get { return activePresetSystem.HasPreset; }
        }

        public int Count
        {
            get { return presetMap.Count; }
        }

        /// <summary>
        /// Adds a counter starting at 2 until the name is free. With "Vorlage" and "Vorlage 2"
        /// taken, it returns "Vorlage 3"; a name that is already free comes back unchanged.
        /// </summary>
        public string GetUniqueName(string presetName = "Vorlage") {
            Requires.NotNull(presetName);

            var currentPresetName = presetName;
            var idx = 1;
            while (presetMap.Contains(currentPresetName)) {
                currentPresetName = string.Format("{0} {1}", presetName, ++idx);
            }

            return currentPresetName;
        }

        /// <summary>
        /// Outside VR every preset can be removed. On VR these exact, case-sensitive names count as
        /// defaults, which is why both spellings of "leerer Raum" are listed.
        /// </summary>
        public bool IsDefaultPreset(Preset p) {
            if (Info.CurrentPlatform != Platform.Vr) { return false; }
            switch (p.Name) {
                case "Parlamentarisch": return true;
                case "U-Form": return true;
                case "Gemischt": return true;
                case "Reihe": return true;
                case "Gala": return true;
                case "Bankett": return true;
                case "Stehend": return true;
                case "Leerer Raum": return true;
                case "leerer Raum": return true;
                default: return false;
            }
        }


        [System.Diagnostics.Conditional("DEBUG_PRESETSYSTEM")]
        private static void Log(string msg) { Logger.Debug(msg); }
    }
}
