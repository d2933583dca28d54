/*
 * Creates item instances, places and registers them, and later tears them down along with any
 * items nested beneath them. Create waits for the item controller to instantiate the prefab and
 * requires an Item component on its root. It then positions the item, registers it with the
 * instance manager, adds a Stackable to tables and parents it under the current room. Destroy
 * works bottom-up: it detaches and destroys descendant items, unregisters the item, and releases
 * it through Addressables or falls back to Object.Destroy. An unload-scene signal triggers
 * DestroyAll, which works on a snapshot of the registered items.
 */
using System.Diagnostics;
using System.Linq;
using Controller.Items;
using Cysharp.Threading.Tasks;
using Infrastructure.ReactiveBindings;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.GalreVik.Scenes.Signals;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using UnityEngine.AddressableAssets;

namespace Manager
{
    public class LifecycleManager : Reactor
    {
        private InstanceManager instanceManager;
        private ItemController itemController;
        private RoomSystem roomSystem;

        public LifecycleManager()
        {
        }

        /// <summary>
        /// Injection constructor; Bind links every UnloadSceneSignal to DestroyAll.
        /// </summary>
        [Inject, UsedImplicitly]
        public LifecycleManager(SignalBus signals, InstanceManager instanceMgr,
            ItemController itemCtrl, RoomSystem roomSystem)
        {
            this.instanceManager = instanceMgr;
            this.itemController = itemCtrl;
            this.roomSystem = roomSystem;

            Bind(signals);
        }

        private void Bind(SignalBus signals)
        {
            Bind(signals.GetStream<UnloadSceneSignal>()).Call(DestroyAll);
        }

        /// <summary>
        /// Places the item at the world origin with no rotation.
        /// </summary>
        public UniTask<Item> Create(int id)
        {
            return Create(id, Vector3.zero, Quaternion.identity);
        }

        public async UniTask<Item> Create(int id, Vector3 position, Quaternion rotation)
        {
            var instance = await itemController.Instantiate(id);
            var go = instance.GetGameObject();
            var item = go.GetComponent<Item>();

            // The instance already exists at this point, but the exception stops it from being
            // registered or parented.
            if (item == null)
            {
                throw new MissingComponentException(
                    "All item prefabs must have a Item component");
            }

            var xform = go.transform;
            xform.position = position;
            xform.rotation = rotation;

            instanceManager.Add(item);

            // Only items carrying a Table component get a Stackable, added when they are spawned.
            if (item.GetComponent<Table>() != null)
            {
                item.gameObject.AddComponent<Stackable>();
            }

            item.UpdateLayersForIconUse(go);

            // If there is no current room, the null-conditional gives null and the item stays at
            // the scene root.
            item.transform.parent = roomSystem.Room?.transform;

            return item;
        }

        public void Destroy(Item item)
        {
            if (item == null)
            {
                return;
            }

            // GetComponentsInChildren also returns the item itself, so it is filtered out by
            // InstanceID to keep the recursion below from revisiting it.
            var descendants = item.GetComponentsInChildren<Item>()
                                .Where(i => i.InstanceID != item.InstanceID)
                                .ToArray();

            //unparent
            foreach (var desc in descendants)
            {
                // All descendants are detached before any is destroyed, so each recursive Destroy
                // finds no nested items of its own and every descendant is handled once.
                desc.transform.parent = null;
            }

            //destroy
            foreach (var desc in descendants)
            {
                Destroy(desc);
            }

            instanceManager.Remove(item);

            // ReleaseInstance returns false for objects not created through Addressables; those
            // are destroyed directly.
            if (!Addressables.ReleaseInstance(item.gameObject))
            {
                Object.Destroy(item.gameObject);
            }
        }

        public void Destroy(GameObject gameObject)
        {
            // A game object with an Item goes through the full item teardown; other objects are
            // only released or destroyed.
            var item = gameObject.GetComponent<Item>();

            if (item != null)
            {
                Destroy(item);
                return;
            }

            if (!Addressables.ReleaseInstance(gameObject))
            {
                Object.Destroy(gameObject);
            }
        }

        public override string ToString()
        {
            return "LifecycleManager";
        }

        public void DestroyAll()
        {
            // Destroy removes entries from the registry, so iteration runs over a copied array.
            var clone = instanceManager.AllItems.ToArray();

            foreach (var item in clone)
            {
                Destroy(item);
            }
        }

        public void DestroyAllWhere(System.Func<Item, bool> itemSelector)
        {
            // The selector runs on every registered item, and the matches are copied before any is
            // destroyed.
            var clone = instanceManager.AllItems.Where(itemSelector).ToArray();

            foreach (var item in clone)
            {
                Destroy(item);
            }
        }

        /// <summary>
        /// Calls to Log compile only when DEBUG_LIGHTMANAGER-style symbol DEBUG_LIFECYCLEMANAGER is
        /// defined.
        /// </summary>
        [Conditional("DEBUG_LIFECYCLEMANAGER")]
        private static void Log(string msg)
        {
        }
    }
}
