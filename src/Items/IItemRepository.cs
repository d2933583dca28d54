using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;

namespace Items
{
    public interface IItemRepository
    {
        UniTask<IAddressableItemPrefab> Load(IAddressableItemPrefab addressableItemPrefab);
        IEnumerable<Category> GetAllCategories();
        IEnumerable<Subcategory> GetAllSubCategories();
        IEnumerable<IVariantGroup> GetAllVariantGroups();
        IEnumerable<IAddressableItemPrefab> GetAllItemPrefabs();
    }
}
