/*
 * Finds an item's variants by scanning every prefab in the repository and keeping those whose
 * variant group equals the item's group by Equals. The result is a new list each call, and it is
 * empty when nothing matches.
 */
using System;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using System.Collections.Generic;
using Zenject;

namespace Controller.Items
{
    public class ItemVariantsController : IItemVariantsController
    {
        private readonly global::Items.IItemRepository itemRep;
        
        [Inject]
        public ItemVariantsController(global::Items.IItemRepository itemRep)
        {
            this.itemRep = itemRep;
        }
        
        public IEnumerable<IAddressableItemPrefab> GetVariants(IItem item)
        {
            List<IAddressableItemPrefab> itemsOfGroup = new ();
            foreach (IAddressableItemPrefab otherItem in itemRep.GetAllItemPrefabs())
            { 
                if (otherItem.GetVariantGroup().Equals(item.GetVariantGroup()))
                {
                    itemsOfGroup.Add(otherItem);
                }
            }

            // The list also includes the item's own prefab if the repository holds it.
            return itemsOfGroup;

        }
    }
}
