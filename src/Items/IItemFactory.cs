using Cysharp.Threading.Tasks;
using Infrastructure.IModel;

namespace Items
{
    public interface IItemFactory
    {
        UniTask<IItem> Create(IAddressableItemPrefab addressableItemPrefab);
        IItem Create(IItem itemPrefab);
    }
}
