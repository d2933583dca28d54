/*
 * Joins two sources: the catalog, which lists which prefabs exist and their keys, and the
 * provider, which loads GameObjects by key. LoadPrefabs loads every catalog key at once.
 * LoadPrefab and LoadAddressableItemPrefab each load one key and wrap the result, copying item
 * metadata from the prefab's IItem component into a new AddressableItemPrefab.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Infrastructure.IModel;
using Model.VariantGroups;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Controller.Repositories.Prefabs
{
    public class PrefabRepository
    {
        private readonly IPrefabProvider prefabProvider;
        private readonly IPrefabCatalog prefabCatalog;

        private IList<GameObject> prefabs;

        [Inject]
        public PrefabRepository(IPrefabProvider prefabProvider, IPrefabCatalog prefabCatalog)
        {
            this.prefabProvider = prefabProvider;
            this.prefabCatalog = prefabCatalog;
            Debug.Log("Initialized PrefabRepository");

            // Missing dependencies are only logged. Construction continues, and the first call
            // that uses the null one fails instead.
            if (prefabProvider == null) Debug.LogError("Failed to initialize PrefabRepository as prefabProvider is null");
            if (prefabCatalog == null) Debug.LogError("Failed to initialize PrefabRepository as prefabCatalog is null");
        }

        public IEnumerable<AddressablePrefab> GetAvailablePrefabs() => prefabCatalog.GetAvailablePrefabs();

        public async UniTask<IList<GameObject>> LoadPrefabs()
        {
            // Stores the result in prefabs as well as returning it. The meaning of the null second
            // argument depends on the provider.
            prefabs = await prefabProvider.LoadPrefabs(prefabCatalog.GetAvailableKeys(), null);
            return prefabs;
        }


        public async UniTask<AddressablePrefab> LoadPrefab(string addressableKey)
        {
            var prefab = await prefabProvider.LoadPrefab(addressableKey);

            // Decides the result type: a prefab with an IItem component becomes an
            // AddressableItemPrefab filled from that component, and any other becomes a plain
            // AddressablePrefab.
            var item = prefab.GetComponent<IItem>();

            if (item != null)
            {
                // The as cast below leaves VariantGroup null when the component returns another
                // IVariantGroup implementation.
                return new AddressableItemPrefab
                {
                    ID = item.GetUniqueId(),
                    Prefab = prefab,
                    AddressableKey = addressableKey,
                    VariantGroup = item.GetVariantGroup() as VariantGroup,
                    ItemDisplayName = item.GetDisplayName(),
                    ItemVariantName = item.GetVariantName()
                };
            }

            return new AddressablePrefab
            {
                Prefab = prefab,
                AddressableKey = addressableKey
            };
        }

        public async UniTask<AddressableItemPrefab> LoadAddressableItemPrefab(IAddressableItemPrefab addressableItemPrefab)
        {
            // There are three outcomes: null input or a failed load logs and returns null, while a
            // loaded prefab without an IItem component throws.
            if (addressableItemPrefab == null)
            {
                Debug.LogError("Invalid addressableItemPrefab: null");
                return null;
            }

            var prefab = await prefabProvider.LoadPrefab(addressableItemPrefab.GetAddressableKey());

            if (prefab == null)
            {
                Debug.LogError("Failed to load prefab:" + addressableItemPrefab.GetAddressableKey());
                return null;
            }

            var item = prefab.GetComponent<IItem>();

            if (item == null) throw new System.InvalidOperationException($"{addressableItemPrefab} is missing it's IItem component");

            // Builds a fresh object instead of updating the argument. Only the key comes from the
            // argument; the id, names and group are reread from the loaded component.
            return new AddressableItemPrefab
            {
                ID = item.GetUniqueId(),
                Prefab = prefab,
                AddressableKey = addressableItemPrefab.GetAddressableKey(),
                VariantGroup = item.GetVariantGroup() as VariantGroup,
                ItemDisplayName = item.GetDisplayName(),
                ItemVariantName = item.GetVariantName()
            };
        }

        /// <summary>
        /// Calls compile out unless DEBUG_PREFABREPOSITORY is defined.
        /// </summary>
        [Conditional("DEBUG_PREFABREPOSITORY")]
        private static void Log(string msg)
        {
        }
    }
}
