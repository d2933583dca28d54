using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using UnityEngine;

namespace Model.VariantGroups
{
    /// <summary>
    /// The asset that groups the variants of one item (its name is the group's name) under a category and subcategory.
    /// </summary>
    public class VariantGroup : ScriptableObject, IVariantGroup
    {
        [SerializeField] private Category category;
        [SerializeField] private Subcategory subcategory;

        public string GetGroupName() => name;
        public Category GetCategory() => category;
        public Subcategory GetSubcategory() => subcategory;

        public void SetGroupName(string groupName) => name = groupName;
        public void SetCategory(Category c) => category = c;
        public void SetSubcategory(Subcategory s) => subcategory = s;

        public override string ToString() => name;
    }
}
