/*
 * Gives callers one entry point for items: instantiating and fetching a prefab by unique id go to
 * ItemManager, and variant lookups for an existing item go to the variants controller. It keeps no
 * state beyond these two injected dependencies.
 */
using Cysharp.Threading.Tasks;
using Infrastructure.IModel;
using System.Collections.Generic;
using Items;
using UnityEngine;
using Zenject;

namespace Controller.Items
{
    public class ItemController
    {
        private readonly ItemManager itemManager;
        private readonly IItemVariantsController itemVariants;


        [Inject]
        public ItemController(ItemManager itemManager, IItemVariantsController itemVariants)
        {
            this.itemManager = itemManager;
            this.itemVariants = itemVariants;
        }

        public UniTask<IItem> Instantiate(int itemUniqueId) => itemManager.Instantiate(itemUniqueId);

        public UniTask<IItem> GetPrefab(int itemUniqueId) => itemManager.GetPrefab(itemUniqueId);

        public IEnumerable<IAddressableItemPrefab> GetVariants(IItem item) => itemVariants.GetVariants(item);
    }
}
