/*
 * Holds a saved project: the event, named presets and box scenes are keyed for MessagePack, and a
 * file path is kept alongside without being serialized. The nested Factory, resolved through
 * Zenject, builds a Project from the current active event, the preset system's dictionary and the
 * loaded box scenes. SetBoxes and SetPresets replace a dictionary's contents in place rather than
 * swapping the instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using MessagePack;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.Scenes;
using Plugins.GalreVik.Scenes.Rooms;

using Plugins.Spaghetti.GalreVik.Util.CodeContracts;

using Main.Galmeno.Manager.Region;

using Systems.Persistence.Presets;
using Zenject;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class Project
    {
        /// <summary>
        /// Runtime-only, so a deserialized Project has no path until one is assigned.
        /// </summary>
        [IgnoreMember]
        public string ProjectFilePath;

        [Key(0)]
        public Event EventInformation;
        [IgnoreMember]
        public Event Event => EventInformation;
        [Key(1)]
        public Dictionary<string, Preset> Presets;
        [Key(2)]
        public Dictionary<string, Box> BoxScenes;

        // Computed values, no serialization needed
        [IgnoreMember]
        public bool HasFile => (ProjectFilePath != null) && File.Exists(ProjectFilePath);

        // Constructors
        public Project()
        {
            // All three collections start empty, so ToString and the Set methods can run on a
            // fresh project.
            this.EventInformation = new Event();
            this.Presets = new Dictionary<string, Preset>();
            this.BoxScenes = new Dictionary<string, Box>();
        }

        /// <summary>
        /// MessagePack calls this constructor when deserializing, passing keys 0 to 2 in parameter
        /// order.
        /// </summary>
        [SerializationConstructor]
        public Project([NotNull] Event eventInfo, [NotNull] Dictionary<string, Preset> presets, [NotNull] Dictionary<string, Box> boxScenes)
        {
            Requires.NotNull(eventInfo, null);
            Requires.NotNull(presets, null);
            Requires.NotNull(boxScenes, null);

            this.EventInformation = eventInfo;
            this.Presets = presets;
            this.BoxScenes = boxScenes;
        }

        public void SetBoxes(IReadOnlyDictionary<string, Box> boxes)
        {
            // Clearing first means boxes absent from the argument are dropped, while the BoxScenes
            // instance itself is kept.
            this.BoxScenes.Clear();

            foreach (var kvp in boxes)
            {
                this.BoxScenes[kvp.Key] = kvp.Value;
            }
        }

        public void SetPresets(IReadOnlyDictionary<string, Preset> p)
        {
            this.Presets.Clear();

            foreach (var kvp in p)
            {
                this.Presets[kvp.Key] = kvp.Value;
            }
        }

        public override string ToString()
        {
            // \r\n puts the path, the event text and the two counts on four lines.
            return $"{this.ProjectFilePath}\r\n{this.EventInformation}\r\n{Presets.Count} Presets\r\n{BoxScenes.Count} BoxScenes";
        }

        public class Factory
        {
            private readonly PresetSystem presetSystem;
            private readonly BoxScenes boxScenes;
            private readonly ActiveEvent activeEvent;
            private readonly RoomSystem roomSystem;
            private readonly RegionManager regionManager;
            private readonly SceneSystem sceneSystem;

            [Inject]
            public Factory(PresetSystem presetSystem, RoomSystem roomSystem, ActiveEvent activeEvent, BoxScenes boxScenes, RegionManager regionManager, SceneSystem sceneSystem)
            {
                this.presetSystem = presetSystem;
                this.activeEvent = activeEvent;
                this.boxScenes = boxScenes;
                this.roomSystem = roomSystem;
                this.regionManager = regionManager;
                this.sceneSystem = sceneSystem;
            }

            public Project Create([CanBeNull] string path = null)
            {
                // ToDictionary keys boxes by Name and throws ArgumentException if two loaded
                // scenes share a box name.
                Project p = new Project(this.activeEvent.Event, this.presetSystem.PresetsAsDictionary(), this.boxScenes.Scenes.Select(scene => scene.Value.Box).ToDictionary(box => box.Name));
                // A null or empty path leaves ProjectFilePath null, so HasFile reports false.
                if (!string.IsNullOrEmpty(path))
                {
                    p.ProjectFilePath = path;
                }

                return p;
            }
        }
    }
}
