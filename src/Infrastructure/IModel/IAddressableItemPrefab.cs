/*
 * Describes an addressable prefab that is also a catalog item, carrying identifiers, a display
 * name and a settable variant group.
 */
using Infrastructure.Enums.Categories;

namespace Infrastructure.IModel
{
    public interface IAddressableItemPrefab : IAddressablePrefab
    {
        public string GetUUID();
        public int GetUniqueId();
        public string GetItemDisplayName();

        public string GetVariantName();
        public IVariantGroup GetVariantGroup();
        public void SetVariantGroup(IVariantGroup group);
    }
}
