/*
 * Stores presets in a dictionary keyed by name, an underscore and the room name, for example
 * "Gala_Hall1". After Set, Add, Clear and a successful Remove, it publishes a read-only view of
 * the map. Get also tries the key with ".json" added, then falls back to matching by name and
 * scene, which needs sceneSystem to be assigned first. RenameRoomName changes keys without
 * publishing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Plugins.GalreVik.Scenes;
using Systems.Persistence.MessagePacks;
using UniRx;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
#pragma warning disable 0618


namespace Systems.Persistence.Presets {
    public class PresetMap {
        public SceneSystem sceneSystem;
        private readonly Dictionary<string, Preset> presets = new Dictionary<string, Preset>();
        private readonly Subject<ReadOnlyDictionary<string, Preset>> changeSubject = new Subject<ReadOnlyDictionary<string, Preset>>();

        /// <summary>
        /// Shallow copy: the dictionary is new, but the Preset objects in it are shared.
        /// </summary>
        public Dictionary<string, Preset> Clone() {
            return new Dictionary<string, Preset>(presets);
        }

        public ReadOnlyDictionary<string, Preset> AsReadOnly
        {
            // The view wraps the live dictionary, so a view already sent to subscribers shows
            // later changes too.
            get { return new ReadOnlyDictionary<string, Preset>(presets); }
        }

        public IObservable<ReadOnlyDictionary<string, Preset>> OnChange() {
            return changeSubject.AsObservable();
        }

        public void Set(IEnumerable<Preset> presets) {
            this.presets.Clear();
            foreach (var preset in presets) {
                this.presets[preset.Name + "_" + preset.RoomName] = preset;
            }
            changeSubject.OnNext(AsReadOnly);
        }

        public void Add(Preset preset) {
            presets[preset.Name + "_" + preset.RoomName] = preset;
            changeSubject.OnNext(AsReadOnly);
        }

        public Preset Get(string presetName, string roomName) {
            // Get("Gala", "Hall1") first looks for the key "Gala_Hall1.json". It then returns the
            // first preset named "Gala" whose room matches the scene. With no match it returns a
            // new empty Preset instead of null.
            if (presets.Keys.Contains(presetName + "_" + roomName + ".json")) {
                return presets[presetName + "_" + roomName + ".json"];
            }
            foreach (var preset in presets) {
                if ( presetName == preset.Value.Name && PresetSystem.ComparePresetRoomNameAndSceneName(sceneSystem, preset.Value, roomName) ) {
                    return preset.Value;
                }
            }
            return new Preset();
        }

        public void Rename(string nameBefore, string nameAfter) {
            // nameBefore must match an existing preset. The first match is renamed in place, its
            // old key is removed, and Add re-inserts it under the new key and publishes the
            // change.
            var preset = presets.Where(p => p.Value.Name.Equals(nameBefore)).FirstOrDefault().Value;
            preset.Name = nameAfter;
            presets.Remove(preset.Name);
            presets.Remove(nameBefore + "_" + preset.RoomName);
            Add(preset);
        }

        public void RenameRoomName(Preset preset, string roomName) {
            presets.Remove(preset.Name);
            presets.Remove(preset.Name + "_" + preset.RoomName);
            // A preset that has a BoxFileName takes the new room name there; otherwise
            // SceneFileName takes it. Dictionary.Add throws if the new key already exists.
            if (!string.IsNullOrEmpty(preset.BoxFileName)) {
                preset.BoxFileName = roomName;
            } else {
                preset.SceneFileName = roomName;
            }
            presets.Add(preset.Name + "_" + roomName, preset);
        }

        public bool Contains(string presetName) {
            foreach (var preset in presets)
            {
                // Returns true when a preset with this name exists in any room, because each key
                // is compared against the given name joined with that entry's own room name.
                if (preset.Key.Equals(presetName + "_" + preset.Value.RoomName))
                {
                    return true;
                }
            }
            return false;
        }

        public void Remove(string presetName, string roomName) {
            void RemovePreset() {
                presets.Remove(presetName + "_" + roomName + ".json");
                presets.Remove(presetName + "_" + roomName);
                changeSubject.OnNext(AsReadOnly);
            }
            if (Contains(presetName)) { RemovePreset(); }
        }

        public void Clone(Preset preset) {
            var cloned = new Preset(preset);
            // The clone keeps the source's room, so "Gala" in Hall1 becomes "Gala(Clone)" stored
            // under "Gala(Clone)_Hall1".
            cloned.Name = preset.Name + "(Clone)";
            Add(cloned);
        }

        public void Clear() {
            presets.Clear();
            changeSubject.OnNext(AsReadOnly);
        }

        public IEnumerable<Preset> Where(Func<Preset, bool> predicate) {
            return presets.Values.Where(predicate);
        }

        public int Count {
            get { return presets.Count; }
        }
    }
}
