/*
 * Prepares a freshly placed item's game object for the scene. It adds a Placeable and sizes its
 * collider, then adds navmesh updating unless the object opts out, an exit-path source for table
 * seats, and an entity component. Each of these is created through the DI container so that its
 * dependencies are injected. It then calls Initialize on every IInitializable in the hierarchy,
 * including Item, and finally sets reflection probe usage to suit the kind of room.
 */
using System;
using System.Linq;
using ECS.Entities;
using Controller.Items;
using Infrastructure.IModel;
using Main.Galmeno.Application.Model.Behaviour;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.RecastGraphTileUpdater;
using Model.Placement;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.Util.Rendering;
using Model.Behaviour;
using Zenject;

namespace Main.Galmeno.Application.Model.Behaviour {
    [Obsolete("This class should be removed, it is currently only a way to " +
        "to call Spaghetti code from within our clean architecture via DI.")]
    public class ItemInitializationHelper : IItemInitializationHelper {
        private readonly DiContainer container;
        private readonly RoomSystem roomSystem;

        [Inject]
        public ItemInitializationHelper(
            DiContainer diContainer, RoomSystem roomSystem) {
            container = diContainer;
            this.roomSystem = roomSystem;
        }

        /// <summary>
        /// The object is expected to be freshly created; calling this twice on it adds a second
        /// Placeable and the other components a second time.
        /// </summary>
        public void InitializeItem(IItem item) {
            var spaghettiItem = item.GetGameObject();

            var placeable = spaghettiItem.AddComponent<Placeable>();
            placeable.UpdateCollider();

            // Created through the container rather than AddComponent so that the component's
            // injected fields are filled.
            if (spaghettiItem.
                      GetComponent
                              <ExcludeFromNavmesh>() == null)
                container.InstantiateComponent
                        <RecastTileUpdate>(
                                spaghettiItem);

            if (spaghettiItem.GetComponent<TableSeat>() != null)
                container.InstantiateComponent
                        <Systems.ExitPaths.Behaviours.Source>(
                                spaghettiItem);

            container.InstantiateComponent
                    <GameObjectEntity>(spaghettiItem);

            // By default GetComponentsInChildren skips inactive children, so initializers on them
            // are not called here.
            var initializables =
                spaghettiItem.GetComponentsInChildren<IInitializable>();
            foreach (var initializable in initializables) {
                initializable.Initialize();
            }

            // check, if it's a box room,
            // BoxRooms only support ReflectionProbeUsage.Off
            if (roomSystem.HasRoom &&
                roomSystem.Room.
                        GetComponent<BoxRoom>() != null) {
                RendererUtil.SetProbeUsageToOff(spaghettiItem);
            } else {
                // Also taken when no room is loaded at all.
                RendererUtil.SetProbeUsageToBlendProbes(spaghettiItem);
            }
        }
    }
}
