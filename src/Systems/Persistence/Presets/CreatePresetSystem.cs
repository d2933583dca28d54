/*
 * Builds a Preset snapshot of the current scene by collecting state from the injected systems: the
 * room, the avatar, exportable items, slider walls, registered transform objects, the light
 * setting, booths, labels and measurement lines. Articles are not read from the scene. They are
 * handed in through SetArticles, and the last list set is reused by every later Create call until
 * it is replaced.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Manager;
using Main.Galmeno.Application.Model.Behaviour;
using Plugins.GalreVik.Scenes.Rooms;
using Systems.Persistence.MessagePacks;
using UI;
using UnityEngine;
using Zenject;
using Logger = Plugins.Spaghetti.GalreVik.Util.Log.Log;


namespace Systems.Persistence.Presets {
    [UsedImplicitly]
    public class CreatePresetSystem {
        private readonly InstanceManager instanceManager;
        private readonly AvatarSystem avatarSystem;
        private readonly RoomSystem roomSystem;
        private readonly MoveSliderWallSystem moveSliderWallSystem;
        private readonly SerializeTransformObjectSystem serializeTransformObjectSystem;
        private readonly RoomSystem roomSys;
        private readonly LightManager lightManager;
        private readonly LabelManager labelManager;
        private readonly MeasurementManager measurementManager;
        private List<AlvaVoEventProcessArticleMessagePack> Articles;

        /// <summary>
        /// Marked obsolete with the error flag set, so any compiled call to this parameterless
        /// constructor fails. Dependency injection uses the [Inject] constructor below.
        /// </summary>
        [System.Obsolete("Mocking Constructor", true)]
        public CreatePresetSystem() { }

        [Inject]
        public CreatePresetSystem(
            InstanceManager instanceMgr,
            AvatarSystem avatarSys,
            RoomSystem roomSys,
            MoveSliderWallSystem moveSliderWallSys,
            SerializeTransformObjectSystem serializeTransformObjectSys,
            LightManager lightManager,
            LabelManager labelManager,
            MeasurementManager measurementManager
        ) {
            instanceManager = instanceMgr;
            avatarSystem = avatarSys;
            roomSystem = roomSys;
            moveSliderWallSystem = moveSliderWallSys;
            serializeTransformObjectSystem = serializeTransformObjectSys;
            this.lightManager = lightManager;
            this.labelManager = labelManager;
            this.measurementManager = measurementManager;
        }

        /// <summary>
        /// A room passed in explicitly takes priority. Otherwise the room system's current room is
        /// used if there is one. With neither, the preset gets no room.
        /// </summary>
        public virtual Preset Create(string name = "Vorlage", Room room = null) {
            var preset = new Preset {
                Name = name
            };
            if ( room != null) {
                preset.Add(room);
            } else if (roomSystem.HasRoom) {
                preset.Add(roomSystem.Room);
            }

            preset.Add(avatarSystem.Avatar);
            preset.Add(instanceManager.AllExportableItems);
            preset.Add(moveSliderWallSystem.Walls);
            // Each registered transform object is converted to its message pack at the time Create
            // is called.
            preset.Add(serializeTransformObjectSystem.Transforms.Select(t => t.ToMessagePack()));
            preset.Add(lightManager.GetCurrentLightSetting());
            preset.Add(instanceManager.AllBooths);

            preset.Add(labelManager.Labels);
            preset.Add(measurementManager.SerializedLines);

            // Articles stays null until SetArticles is called, and a null list is skipped.
            if (Articles != null) {
                preset.Add(Articles);
            }
            return preset;
        }

        public void SetArticles(List<AlvaVoEventProcessArticleMessagePack> articles) {
            Articles = articles;
        }

        /// <summary>
        /// Calls to this method are compiled out unless the DEBUG_CREATEPRESETSYSTEM symbol is
        /// defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_CREATEPRESETSYSTEM")]
        private static void Log(string msg) { Logger.Debug(msg); }
    }
}
