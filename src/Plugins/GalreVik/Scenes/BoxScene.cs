/*
 * Turns a Box into a room without loading any scene. The first GetRoom call deserializes the box
 * through the BoxImporter, adds a Room component to the result and copies the centre, player spawn
 * point and region info onto it. Later calls return the cached room.
 */
using System;
using JetBrains.Annotations;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Scenes.Rooms;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    ///     Class makes transformable boxes that have been selected in the build mode detail view loadable like
    ///     <see cref="AddressableScene" />. 
    /// </summary>
    public class BoxScene : IRoomScene
    {
        private readonly string displayName;
        public readonly Box Box;
        private readonly BoxImporter.BoxImporter boxImporter;
        private Room room;

        [Inject]
        private BoxScene(string displayName, Box box, BoxImporter.BoxImporter boxImporter)
        {
            this.displayName = displayName;
            this.Box = box;
            this.boxImporter = boxImporter;
        }

        #region IRoomScene

        public Room GetRoom()
        {
            if (room != null)
            {
                return room;
            }

            if (Box == null)
            {
                throw new InvalidOperationException("Box is null");
            }

            // Calling this twice builds a second room object, which is why the cached room is
            // checked first.
            BoxRoom roomGo = boxImporter.DeserializeBox(Box);

            if (roomGo == null)
            {
                throw new InvalidOperationException("Failed to deserialize box");
            }

            room = roomGo.gameObject.AddComponent<Room>();
            // The Room's Identifier and GetIdentifier both use Box.Name, so the box name has to be
            // unique.
            room.Identifier = Box.Name;
            room.CenterOfRoom = roomGo.CenterOfRoom;
            room.SpawnPointPlayer = roomGo.SpawnPoint;
            room.RegionInfo = roomGo.RegionInfo;

            return room;
        }

        public void DestroyRoom()
        {
            if (room != null)
            {
                // This destroys the whole deserialized box object, not only the Room component.
                Object.Destroy(room.gameObject);
            }
        }

        #endregion

        #region IScene

        public string GetDisplayName()
        {
            return displayName;
        }

        public string GetIdentifier()
        {
            return Box.Name;
        }

        #endregion

        public class Factory : PlaceholderFactory<string, Box, BoxScene>
        {
        }
    }
}
