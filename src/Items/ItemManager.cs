using System.Linq;
using Cysharp.Threading.Tasks;
using Infrastructure.IModel;
using UnityEngine;
using Zenject;

namespace Items
{
    /// <summary>
    /// Finds an item of the catalogue by its unique id: loads its prefab, or has the factory make an instance of it.
    /// </summary>
    public class ItemManager
    {
        private readonly IItemRepository itemRepository;
        private readonly IItemFactory itemFactory;

        [Inject]
        public ItemManager(IItemRepository itemRepository, IItemFactory itemFactory)
        {
            this.itemRepository = itemRepository;
            this.itemFactory = itemFactory;
        }

        public async UniTask<IItem> GetPrefab(int itemUniqueId)
        {
            var itemPrefab = Find(itemUniqueId);
            if (itemPrefab == null) return null;

            var loaded = await itemRepository.Load(itemPrefab);
            return loaded?.GetPrefab().GetComponent<IItem>();
        }

        public async UniTask<IItem> Instantiate(int itemUniqueId)
        {
            var itemPrefab = Find(itemUniqueId);
            return itemPrefab == null ? null : await itemFactory.Create(itemPrefab);
        }

        private IAddressableItemPrefab Find(int itemUniqueId)
        {
            var itemPrefab = itemRepository.GetAllItemPrefabs().FirstOrDefault(i => i.GetUniqueId() == itemUniqueId);
            if (itemPrefab == null) Debug.LogError($"No item prefab with the id {itemUniqueId} in the catalog");
            return itemPrefab;
        }
    }
}
