using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using UniRx;
using UnityEngine;
using Zenject;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    /// Holds the scenes of the available boxes, keyed by box name, and notifies about changes.
    /// </summary>
    [UsedImplicitly]
    public class BoxScenes : IDisposable
    {
        private readonly BoxScene.Factory boxSceneFactory;
        private readonly BoxImporter.BoxImporter boxImporter;

        /// <summary>
        /// Each access wraps the live dictionary in a new read-only view, so later changes show
        /// through it.
        /// </summary>
        public ReadOnlyDictionary<string, BoxScene> Scenes => new ReadOnlyDictionary<string, BoxScene>(scenes);
        private readonly Dictionary<string, BoxScene> scenes = new Dictionary<string, BoxScene>();
        private readonly Subject<IReadOnlyDictionary<string, BoxScene>> onScenesChanged = new Subject<IReadOnlyDictionary<string, BoxScene>>();

        public IObservable<IReadOnlyDictionary<string, BoxScene>> OnScenesChanged()
        {
            return onScenesChanged.AsObservable();
        }

        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        [Inject]
        public BoxScenes(BoxScene.Factory boxSceneFactory, BoxImporter.BoxImporter importer)
        {
            this.boxSceneFactory = boxSceneFactory;
            this.boxImporter = importer;
        }

        /// <summary>
        ///     Fills dictionary with scenes that are the boxes of a given list <see cref="IEnumerable&lt;Box>" />
        /// </summary>
        /// <param name="boxes"></param>
        public void Set(IEnumerable<Box> boxes)
        {
            // Set replaces all entries. Boxes sharing a name keep only the last one.
            scenes.Clear();

            foreach (Box box in boxes)
            {
                scenes[box.Name] = boxSceneFactory.Create(box.Name, box);
            }

            // A single notification is sent after every entry is in place.
            onScenesChanged.OnNext(Scenes);
        }

        /// <summary>
        /// Changes the given box's Json in place and returns the same box. Region info from the
        /// file name is used only when the JSON has no region.
        /// </summary>
        public Box UpdateRegionInfoFromFileName(string fileName, Box box)
        {
            string countyNameInFileName = boxImporter.CountyIDInFileName(fileName);

            RoomData roomData = JsonUtility.FromJson<RoomData>(box.Json);
            if (string.IsNullOrEmpty(roomData.RoomRegion))
            {
                // Old boxes use to save their region info in the filename.
                // New boxes are using roomData.RoomRegion
                // If roomData.RoomRegion is empty we try to deduct it from the filename

                if (string.IsNullOrEmpty(countyNameInFileName))
                {
                    // Boxes without any region info fall back to the default region
                    roomData.RoomRegion = "AUT/W";
                }
                else
                {
                    // Update roomData.RoomRegion with info from countyID. Remove the countyID from the filename.
                    roomData.RoomRegion = countyNameInFileName;
                    fileName = fileName.Replace(countyNameInFileName, "");
                }
            }

            // The JSON is re-serialized even when the region was already set, so only the fields
            // of RoomData remain in it.
            box.Json = JsonUtility.ToJson(roomData);

            return box;
        }

        /// <summary>
        ///     Adds the scene of a single box to the dictionary.
        /// </summary>
        /// <param name="box"></param> 

        public void Add(Box box)
        {
            // A box with an existing name replaces the earlier scene.
            scenes[box.Name] = boxSceneFactory.Create(box.Name, box);

            onScenesChanged.OnNext(scenes);
        }

        public BoxScene Get(string fileName)
        {
            // Precondition: a scene must exist under this name.
            Requires.True(scenes.ContainsKey(fileName));

            return scenes[fileName];
        }

        public bool Contains(string boxName)
        {
            return scenes.ContainsKey(boxName);
        }

        public void Clear()
        {
            scenes.Clear();

            onScenesChanged.OnNext(Scenes);
        }

        public void Remove(string boxName)
        {
            // Removing a name that is not present still sends a notification.
            scenes.Remove(boxName);
            onScenesChanged.OnNext(Scenes);
        }

        public void Dispose()
        {
            onScenesChanged?.Dispose();
            compositeDisposable?.Dispose();
        }

        [System.Diagnostics.Conditional("DEBUG_BOXSCENES")]
        private static void Log(string msg)
        {
        }
    }
}
