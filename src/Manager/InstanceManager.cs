/*
 * Registry of scene Items keyed by instance ID, with a second index grouping them by item ID. It
 * fills itself from each loaded scene's hierarchy and drops entries whose objects are destroyed
 * when a scene unloads. It publishes registration and deregistration events. Add and the Remove
 * overloads keep both dictionaries in step; Add, Remove(Item) and the private Remove(int) also
 * mark the project as having unsaved changes. After Dispose the scene hooks are detached and no
 * more events are sent, but the dictionaries remain usable.
 */
using System;
using ImgSpc;
using Systems;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Main.Galmeno.Application.Model.Behaviour;
using JetBrains.Annotations;
using Model.Placement;
using Plugins.Spaghetti.GalreVik.UI.Systems;
using UniRx;
using Zenject;

namespace Manager
{
    [Obsolete("Extracted interface to mock it while moving away from the old instance manager")]
    public class InstanceManager : IInitializable, IDisposable, IInstanceManager
    {
        /// <summary>
        /// Primary index from instance ID to item.
        /// </summary>
        private readonly Dictionary<int, Item> allItems = new Dictionary<int, Item>();

        /// <summary>
        /// Secondary index from item ID to a map of instance ID to item; an inner map stays behind,
        /// empty, after its last instance is removed.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, Item>> allItemsById =
            new Dictionary<int, Dictionary<int, Item>>();

        private readonly Subject<Item> itemRegisteredSubject = new Subject<Item>();
        private readonly Subject<int> itemDeregisteredByInstanceIDSubject = new Subject<int>();
        private readonly Subject<int> itemDeregisteredByIDSubject = new Subject<int>();

        private readonly UnsavedChangesSystem unsavedChangesSystem;

        /// <summary>
        /// Set by Dispose; once true, the subjects receive no more items.
        /// </summary>
        private bool disposed;

        [Inject]
        public InstanceManager(UnsavedChangesSystem unsavedChangesSys)
        {
            unsavedChangesSystem = unsavedChangesSys;
        }

        public IObservable<Item> ItemRegistered() => itemRegisteredSubject.AsObservable();

        public IObservable<int> ItemDeregisteredByInstanceID() => itemDeregisteredByInstanceIDSubject.AsObservable();

        public IObservable<int> ItemDeregisteredByID() => itemDeregisteredByIDSubject.AsObservable();

        public void Initialize()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        public void Add(Item item)
        {
            if (item == null) return;
            // The bucket for the ID is created before the duplicate check, so even a rejected
            // duplicate leaves that bucket in place.
            if (!allItemsById.ContainsKey(item.ID))
            {
                allItemsById[item.ID] = new Dictionary<int, Item>();
            }

            // An instance ID that is already registered is ignored: no event is sent and no
            // unsaved change is flagged.
            if (allItems.ContainsKey(item.InstanceID)) return;

            allItems[item.InstanceID] = item;
            allItemsById[item.ID][item.InstanceID] = item;
            if (!disposed)
            {
                itemRegisteredSubject.OnNext(item);
            }

            unsavedChangesSystem.SetDirty();
        }

        public void Remove(Item item)
        {
            if (item == null) return;

            var instanceId = item.InstanceID;
            var id = item.ID;
            if (allItems.ContainsKey(instanceId))
            {
                allItems.Remove(instanceId);

                // Looks the bucket up directly by the item's current ID, so an ID that has no
                // bucket throws KeyNotFoundException.
                allItemsById[id].Remove(instanceId);

                if (!disposed)
                {
                    // Subscribers by item ID are notified before subscribers by instance ID.
                    itemDeregisteredByIDSubject.OnNext(id);
                    itemDeregisteredByInstanceIDSubject.OnNext(instanceId);
                }

                unsavedChangesSystem.SetDirty();
            }
        }

        /// <summary>
        /// Removes by instance ID alone and clears it from every bucket, so it does not depend on
        /// which bucket the item was filed under.
        /// </summary>
        private void Remove(int instanceID)
        {
            if (allItems.TryGetValue(instanceID, out var value))
            {
                var id = value.ID;
                allItems.Remove(instanceID);

                foreach (var item in allItemsById.ToArray())
                {
                    item.Value.Remove(instanceID);
                }

                if (!disposed)
                {
                    itemDeregisteredByIDSubject.OnNext(id);
                    itemDeregisteredByInstanceIDSubject.OnNext(instanceID);
                }
            }

            // Marks unsaved changes even when the instance ID was not registered.
            unsavedChangesSystem.SetDirty();
        }

        /// <summary>
        /// Unlike the other overloads, this one does not mark unsaved changes.
        /// </summary>
        public void Remove(int id, int instanceId)
        {
            if (allItems.ContainsKey(instanceId))
            {
                allItems.Remove(instanceId);

                allItemsById[id].Remove(instanceId);

                if (!disposed)
                {
                    itemDeregisteredByIDSubject.OnNext(id);
                    itemDeregisteredByInstanceIDSubject.OnNext(instanceId);
                }
            }
        }

        /// <summary>
        /// Waits one frame before Resources.UnloadUnusedAssets; because it is async void, callers
        /// cannot await it or see its exceptions.
        /// </summary>
        private async void CheckForDispose()
        {
            // This ensures that Resource.Unload is at least one frame away.
            await UniRx.Observable.NextFrame();

            Resources.UnloadUnusedAssets();
        }


        /// <summary>
        /// Retrieves an item by instance ID.
        /// </summary>
        public Item this[int instanceID]
        {
            get
            {
                // Unknown IDs yield null instead of throwing.
                allItems.TryGetValue(instanceID, out var value);
                return value;
            }
        }

        public Dictionary<int, Item> ItemsOfId(int itemID)
        {
            // Stores an empty bucket for an unknown ID, so the caller gets a live dictionary
            // shared with this registry.
            if (!allItemsById.ContainsKey(itemID))
            {
                allItemsById[itemID] = new Dictionary<int, Item>();
            }

            return allItemsById[itemID];
        }

        /// <summary>
        /// Returns all the stored items.
        /// </summary>
        public IEnumerable<Item> AllItems => allItems.Values;


        public Dictionary<int, Dictionary<int, Item>> AllItemsByID => allItemsById;

        /// <summary>
        /// Returns all items that are exportable.
        /// </summary>
        public IEnumerable<Item> AllExportableItems =>
            allItems.Values.Where(
                i => i != null && i.GetComponent<Model.Behaviour.NonExportable>() == null).ToArray();

        /// <summary>
        /// Returns all booths.
        /// </summary>
        public IEnumerable<Booth> AllBooths =>
            allItems.Values.Where(i => i != null && i.GetComponent<Booth>() != null)
                .Select(i => i.GetComponent<Booth>()).ToArray();

        public int Count() => allItems?.Count ?? 0;

        public void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            var amount = 0;
            // GetComponentsInChildren skips inactive objects by default, so only active Items in
            // the loaded scene are registered.
            foreach (var go in scene.GetRootGameObjects())
            {
                // Adding any newly spawned items.
                var items = go.GetComponentsInChildren<Item>().ToArray();
                amount += items.Length;

                for (var j = 0; j < items.Length; j++)
                {
                    var item = items[j];
                    Add(item);

                    // Items with recorded original materials are skipped; every other item gets
                    // Item.Initialize and, if it has one, Placeable.Initialize.
                    if (item.GetOriginalMaterials().Any()) continue;

                    item.Initialize();

                    var placeable = item.GetComponent<Placeable>();
                    if (placeable != null)
                    {
                        placeable.Initialize();
                    }
                }
            }
        }

        public void OnSceneUnloaded(Scene scene)
        {
            foreach (var pair in allItems.ToArray())
            {
                var item = pair.Value;
                var key = pair.Key;
                // Unity's overloaded null check is true for destroyed objects, so only entries
                // destroyed with the scene are removed, and items that are still alive stay
                // registered.
                if (item != null) continue;
                Remove(key);
            }
        }

        public void Dispose()
        {
            itemRegisteredSubject?.Dispose();
            itemDeregisteredByInstanceIDSubject?.Dispose();
            // Unhooks the scene callbacks so that later scene loads no longer reach this registry.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            // From here on, Add and Remove still update the dictionaries but emit no events.
            disposed = true;
        }

        [Conditional("DEBUG_INSTANCEMANAGER")]
        private static void Log(string msg)
        {
        }
    }
}
