/*
 * Keeps running counts of placed seats and tables by listening to the instance manager and the
 * room system, and raises a dialog when seats outnumber the event's guests. A registered item is
 * added to the counts directly. A deregistration or a room change instead zeroes the counts and
 * recounts every item in InstanceManager.AllItems. After a room change the recount runs a second
 * time once a room is loaded, so counts taken while loading are replaced.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Plugins.GalreVik.Scenes.Rooms;
using PrefabDB;
using UniRx;
using UnityEngine;
using Zenject;
using Systems.Persistence.MessagePacks;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Debug = UnityEngine.Debug;

namespace Manager {
    public class CountChecker : IDisposable {
        readonly InstanceManager     instanceManager;
        readonly ActiveEvent         activeEvent;
        readonly NotificationSystem  notificationSystem;
        readonly PrefabDatabase.ItemQuery itemQuery;
        readonly RoomSystem roomSystem;
        
        /// <summary>
        /// Holds the three subscriptions made in the constructor; Dispose ends all of them
        /// together.
        /// </summary>
        readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        [Inject]
        public CountChecker(
            InstanceManager     instanceManager,
            ActiveEvent         activeEvent,
            NotificationSystem  notificationSystem,
            PrefabDatabase prefabDB, RoomSystem roomSystem
        ) {
            this.instanceManager     = instanceManager;
            this.activeEvent         = activeEvent;
            this.notificationSystem  = notificationSystem;
            itemQuery = new PrefabDatabase.ItemQuery(prefabDB);
            this.roomSystem = roomSystem;

            instanceManager.ItemRegistered().Subscribe(AddCountByItem).AddTo(compositeDisposable);
            instanceManager.ItemDeregisteredByID().Subscribe(DecreaseCountByID).AddTo(compositeDisposable);
            // The room-change value is ignored; any change triggers a full recount.
            this.roomSystem.OnRoomChanged().Subscribe(_ => ResetAllCounts()).AddTo(compositeDisposable);
        }

        public int CurrSeatCount { get; private set; }
        
        public int CurrTableCount { get; private set; }

        /// <summary>
        /// An item counts as a seat if it has a TableSeat component, otherwise as a table if it has
        /// a Table; an item with both counts only as a seat, and one with neither is ignored.
        /// </summary>
        void AddCountByItem(Item item) {
            if (item.GetComponent<TableSeat>() != null) {
                CurrSeatCount++;
            }
            else if (item.GetComponent<Table>() != null) {
                CurrTableCount++;
            }
        }
        
        /// <summary>
        /// The id is not used; the counts are rebuilt from the items still listed.
        /// </summary>
        void DecreaseCountByID(int id) {
            // the prefabs are addressables now, not in the PrefabDatabase (itemQuery finds none): count the items left
            CurrSeatCount = CurrTableCount = 0;
            foreach (Item item in instanceManager.AllItems) AddCountByItem(item);
        }

        public void ResetAllCounts() {
            CurrSeatCount = 0;
            CurrTableCount = 0;
            if (instanceManager.Count() > 0) {
                foreach (Item item in instanceManager.AllItems) {
                    AddCountByItem(item);
                }
            }
            CheckFixedSeatsInLoadedRoom();
        }

        /// <summary>
        /// Because this is async void, ResetAllCounts returns at once with the counts it just took.
        /// This method then polls once per frame until RoomSystem.HasRoom is true, zeroes the
        /// counts and recounts. If a room is already loaded, the loop is skipped and the recount
        /// happens immediately.
        /// </summary>
        async void CheckFixedSeatsInLoadedRoom() {
            while (!roomSystem.HasRoom) {
                await UniRx.Observable.NextFrame();
            }

            CurrSeatCount = CurrTableCount = 0;
            foreach (Item item in instanceManager.AllItems) {
                AddCountByItem(item);
            }
        }

        /// <summary>
        /// Pax is a string; if it does not parse as an integer nothing happens. The dialog appears
        /// only when seats strictly exceed it, e.g. 12 seats against a pax of 10, not 10 against
        /// 10.
        /// </summary>
        public void CheckSeatCountAgainstPax() {
            if (!int.TryParse(activeEvent.Event.Pax, out int paxCount)) return;

            if (CurrSeatCount > paxCount) {
                notificationSystem.CreateDialog(Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications.Notifications.Preset.SeatCountOverPaxCount);
            }
        }

        public void Dispose() => compositeDisposable?.Dispose();

        [System.Diagnostics.Conditional("DEBUG_COUNTCHECKER")]
        static void Log(string msg) { }
    }
}
