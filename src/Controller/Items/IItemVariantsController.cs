/*
 * Contract for looking up the prefabs that share an item's variants.
 */
using System.Collections.Generic;
using Infrastructure.IModel;

namespace Controller.Items
{
    public interface IItemVariantsController
    {
        IEnumerable<IAddressableItemPrefab> GetVariants(IItem item);
    }
}
