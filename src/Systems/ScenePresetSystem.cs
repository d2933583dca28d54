/*
 * Creates a fresh preset for each room the room system reports and keeps it keyed by room, so
 * callers can check HasPreset before calling GetPreset. The room subscription is made in the
 * constructor and released in Dispose.
 */
using System;
using System.Collections.Generic;
using Plugins.GalreVik.Scenes.Rooms;
using System.Diagnostics;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using UniRx;
using JetBrains.Annotations;

namespace Systems
{
    [UsedImplicitly]
    public class ScenePresetSystem : IDisposable
    {
        private readonly PresetSystem presetSystem;
        private readonly CreatePresetSystem createPresetSystem;
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        /// <summary>
        /// Holds one entry per room; a room reported again gets a new preset that replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<Room, Preset> presetOfRoom = new Dictionary<Room, Preset>();

        [Zenject.Inject]
        public ScenePresetSystem(PresetSystem presetSystem, CreatePresetSystem createPresetSys, RoomSystem roomSystem)
        {
            this.presetSystem = presetSystem;
            createPresetSystem = createPresetSys;

            roomSystem.OnRoomChanged().Subscribe(OnRoomChanged).AddTo(compositeDisposable);
        }

        private void OnRoomChanged(Room room)
        {
            // A null room change is ignored and leaves the map unchanged.
            if (room == null)
            {
                return;
            }

            // The current Unix time in milliseconds, as a decimal string, is the base name, which
            // GetUniqueName makes unique among existing presets.
            var presetName = presetSystem.GetUniqueName(DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString());
            var preset = createPresetSystem.Create(presetName, null);
            // The avatar starts at the room's player spawn point, or at the room's center when it
            // has none.
            preset.AvatarMessagePack.Position = room.SpawnPointPlayer != null ? room.SpawnPointPlayer.position : room.CenterOfRoom.position;

            presetOfRoom[room] = preset;
        }

        public bool HasPreset(Room room)
        {
            return presetOfRoom.ContainsKey(room);
        }

        public Preset GetPreset(Room room)
        {
            // Precondition: the room must already have a preset, so callers should check HasPreset
            // first.
            Requires.True(presetOfRoom.ContainsKey(room), null);

            return presetOfRoom[room];
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }

        [Conditional("DEBUG_SCENEPRESETSYSTEM")]
        private static void Log(string msg) {
        }
    }
}
