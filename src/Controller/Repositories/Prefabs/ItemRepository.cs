/*
 * Answers catalog questions about items without loading anything. Each GetAll method starts from
 * the prefab catalog, keeps the entries that are AddressableItemPrefab, and derives distinct
 * categories, subcategories or variant groups from their variant groups. Loading is separate: Load
 * fetches one item's GameObject through PrefabRepository, and LoadItemPrefabs loads all catalog
 * prefabs and keeps those carrying an IItem component.
 */
using Cysharp.Threading.Tasks;
using Items;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Controller.Repositories.Prefabs
{
    public class ItemRepository : IItemRepository
    {
        private readonly PrefabRepository prefabRepository;
        /// <summary>
        /// Filled only by LoadItemPrefabs. The GetAll methods use a local of the same name and
        /// never read it.
        /// </summary>
        private IList<IItem> itemPrefabs;

        [Inject]
        public ItemRepository(PrefabRepository prefabRepository)
        {
            this.prefabRepository = prefabRepository;
        }


        public async UniTask<IAddressableItemPrefab> Load(IAddressableItemPrefab addressableItemPrefab) =>
            await prefabRepository.LoadAddressableItemPrefab(addressableItemPrefab);

        public async UniTask<IList<IItem>> LoadItemPrefabs()
        {
            var itemPrefabsList = await prefabRepository.LoadPrefabs();
            // GetComponent yields null for a prefab without an IItem component, and the next line
            // drops those.
            var prefabMonoBehaviors = itemPrefabsList.Select(p => p.GetComponent<IItem>());
            itemPrefabs = prefabMonoBehaviors.Where(p => p != null).ToList();

            return itemPrefabs;
        }


        public IEnumerable<Category> GetAllCategories()
        {
            // Re-queries the catalog on every call, because nothing here is cached.
            var itemPrefabs = GetAllItemPrefabs().ToList();

            if (!itemPrefabs.Any())
            {
                Debug.LogError("Unable to find any item prefabs");
                return Enumerable.Empty<Category>();
            }

            // Only logs prefabs that lack a variant group and does not remove them.
            foreach (var itemPrefab in itemPrefabs)
            {
                if (itemPrefab.GetVariantGroup() == null)
                {
                    Debug.LogError($"{itemPrefab.GetItemDisplayName()} is missing it's variant group");
                }
            }

            // Distinct keeps first-seen order: categories X, X, Y give X, Y.
            return itemPrefabs.Select(i => i.GetVariantGroup().GetCategory()).Distinct();
        }

        public IEnumerable<Subcategory> GetAllSubCategories()
        {
            var itemPrefabs = GetAllItemPrefabs().ToList();

            if (!itemPrefabs.Any())
            {
                Debug.LogError("Unable to find any item prefabs");
                return Enumerable.Empty<Subcategory>();
            }

            return itemPrefabs.Select(i => i.GetVariantGroup().GetSubcategory()).Distinct();
        }


        public IEnumerable<IVariantGroup> GetAllVariantGroups()
        {
            var itemPrefabs = GetAllItemPrefabs().ToList();

            if (!itemPrefabs.Any())
            {
                Debug.LogError("Unable to find any item prefabs");
                return Enumerable.Empty<IVariantGroup>();
            }

            // Distinct compares groups with their default equality, so two prefabs sharing one
            // group object yield it once.
            return itemPrefabs.Select(i => i.GetVariantGroup()).Distinct();
        }


        public IEnumerable<IAddressableItemPrefab> GetAllItemPrefabs()
        {
            var availablePrefabs = prefabRepository.GetAvailablePrefabs();
            // The as cast turns catalog entries that are plain AddressablePrefab into null, and
            // the next step removes them.
            var availableAddressableItemPrefabs = availablePrefabs.Select(p => p as AddressableItemPrefab);
            var availableAddressableItemPrefabsNotNull = availableAddressableItemPrefabs.Where(i => i != null);
            return availableAddressableItemPrefabsNotNull;
        }
    }
}
