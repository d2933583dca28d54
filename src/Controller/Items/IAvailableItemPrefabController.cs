/*
 * Interface for a four-level catalogue of categories, subcategories, variant groups and
 * addressable item prefabs. For each level it offers a change stream, a getter and a setter for
 * the set that is currently available. The last four methods walk down the hierarchy, and each one
 * takes the parent level as its argument. These methods return every child at a level, not only
 * the available set.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;

namespace Controller.Items
{
    public interface IAvailableItemPrefabController
    {
        /// <summary>
        /// Change streams come first, with one for each level. Each stream emits the whole new set,
        /// not a difference from the last one.
        /// </summary>
        IObservable<IEnumerable<Category>> AvailableCategoriesChanged();
        IObservable<IEnumerable<Subcategory>> AvailableSubCategoriesChanged();
        IObservable<IEnumerable<IVariantGroup>> AvailableVariantGroupsChanged();
        IObservable<IEnumerable<IAddressableItemPrefab>> AvailableItemPrefabsChanged();

        IEnumerable<Category> GetAvailableCategories();
        IEnumerable<Subcategory> GetAvailableSubCategories();
        IEnumerable<IVariantGroup> GetAvailableVariantGroups();
        IEnumerable<IAddressableItemPrefab> GetAvailableItemPrefabs();
        
        void SetAvailableCategories(IEnumerable<Category> available);
        void SetAvailableSubCategories(IEnumerable<Subcategory> available);
        void SetAvailableVariantGroups(IEnumerable<IVariantGroup> available);
        void SetAvailableItemPrefabs(IEnumerable<IAddressableItemPrefab> available);
        
        /// <summary>
        /// Unlike the GetAvailable methods above, these do not depend on what was set as available.
        /// </summary>
        IEnumerable<Category> GetAllCategories(); 
        IEnumerable<Subcategory> GetSubCategories(Category category );
        IEnumerable<IVariantGroup> GetVariantGroups(Category category, Subcategory subcategory);
        IEnumerable<IAddressableItemPrefab> GetItemPrefabs(IVariantGroup group);
    }
}
