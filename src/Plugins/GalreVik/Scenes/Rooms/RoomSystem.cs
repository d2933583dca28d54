/*
 * Tracks one current Room and announces each change through a UniRx subject. SetRoom ignores null,
 * so subscribers receive null only from ClearRoom.
 */
using System;
using UniRx;
using UnityEngine;

namespace Plugins.GalreVik.Scenes.Rooms {
    public class RoomSystem {
        public Subject<Room> roomChanged = new Subject<Room>();
        public Room Room { get; private set; }

        public IObservable<Room> OnRoomChanged()
        {
            return roomChanged.AsObservable();
        }
        public virtual bool HasRoom => Room != null;
        public void ClearRoom() {
            Room = null;
            // Null tells subscribers that no room is active.
            roomChanged.OnNext(null);
        }
        public void SetRoom(Room r) {
            if (r == null) {
                return;
            }
            Room = r;
            roomChanged.OnNext(r);
        }

        [System.Diagnostics.Conditional("DEBUG_ROOMSYSTEM")]
        static void Log(string msg) {
        }
    }
}
