/*
 * Exposes getters and setters for a group name plus a Category and Subcategory classification,
 * read by item prefabs through GetVariantGroup.
 */
using Infrastructure.Enums.Categories;

namespace Infrastructure.IModel
{
    public interface IVariantGroup
    {
        public string GetGroupName();

        public Category GetCategory();

        public Subcategory GetSubcategory();

        public void SetGroupName(string name);

        public void SetCategory(Category category);

        public void SetSubcategory(Subcategory subcategory);
    }
}
