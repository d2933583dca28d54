/*
 * Keeps the current selection along a category, subcategory, variant group and item prefab chain,
 * and notifies observers of each change. Choosing a level forces a notification, asks the
 * available-item controller for that level's children and publishes them back to it. It then
 * selects the first child, so one SetCategory call cascades through SetSubcategory and
 * SetVariantGroup down to clearing the item prefab. The constructor starts this cascade with the
 * first category, so a populated selection exists as soon as the object is built whenever
 * categories are found.
 */
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using System;
using System.Diagnostics;
using System.Linq;
using Items;
using UniRx;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Controller.Items
{
    public class CategorySelectionController
    {
        private readonly IAvailableItemPrefabController availableItemPrefabController;

        public IObservable<Category> SelectedCategoryChanged() => category.AsObservable();
        public IObservable<Subcategory> SelectedSubcategoryChanged() => subcategory.AsObservable();
        public IObservable<IVariantGroup> SelectedVariantGroupChanged() => variantGroup.AsObservable();
        public IObservable<IAddressableItemPrefab> SelectedItemPrefabChanged() => itemPrefab.AsObservable();


        public Category Category => category.Value;
        public Subcategory Subcategory => subcategory.Value;
        public IVariantGroup VariantGroup => variantGroup.Value;
        public IAddressableItemPrefab ItemPrefab => itemPrefab.Value;

        /// <summary>
        /// All four use SetValueAndForceNotify, so re-selecting the same value still emits and
        /// views can refresh their lists.
        /// </summary>
        private readonly ReactiveProperty<Category> category = new();
        private readonly ReactiveProperty<Subcategory> subcategory = new();
        private readonly ReactiveProperty<IVariantGroup> variantGroup = new();
        private readonly ReactiveProperty<IAddressableItemPrefab> itemPrefab = new();

        [Inject]
        public CategorySelectionController(IAvailableItemPrefabController availableItemPrefabController)
        {
            this.availableItemPrefabController = availableItemPrefabController;
            SetInitialValues();
        }

        private void SetInitialValues()
        {
            // Takes every category from the repository, so this list can include ones that
            // GetAvailableCategories would hide.
            var availableCategories = availableItemPrefabController.GetAllCategories().ToList();
            availableItemPrefabController.SetAvailableCategories(availableCategories);

            if (availableCategories.Any())
            {
                var c = availableCategories.First();
                SetCategory(c);
            }
            else Debug.LogError("Failed to load categories from itemPrefabController. 0 available");
        }


        public void SetCategory(Category c)
        {
            try
            {
                Log($"Setting category to = {c}");
                // Category observers are notified before the subcategory and the lists below it
                // change. Inside that handler, Subcategory and VariantGroup still hold the
                // previous selection.
                category.SetValueAndForceNotify(c);

                var availableSubCategories = availableItemPrefabController.GetSubCategories(c).ToList();
                availableItemPrefabController.SetAvailableSubCategories(availableSubCategories);

                // With no subcategories the cascade stops here. Category is already new, but
                // Subcategory, VariantGroup and ItemPrefab keep their earlier values.
                if (!availableSubCategories.Any())
                {
                    Debug.LogError("Failed to SetSubCategory because no subCategories were found");
                    return;
                }

                var sc = availableSubCategories.First();
                // Any mismatch thrown by SetVariantGroup or SetItemPrefab further down is caught
                // below. SetSubcategory also catches and rethrows, so one failure is logged at
                // each level it passes through.
                SetSubcategory(sc);
            }
            catch (InvalidOperationException e)
            {
                Debug.LogError($"Failed to set Category to {c} because:{e.Message}");
                throw;
            }
        }

        public void SetSubcategory(Subcategory sc)
        {
            try
            {
                Log($"Setting subcategory to = {sc}");
                subcategory.SetValueAndForceNotify(sc);

                // Uses the current Category without checking that sc belongs to it. A subcategory
                // from another category yields an empty list and stops the cascade below.
                var availableVariantGroups = availableItemPrefabController.GetVariantGroups(Category, sc).ToList();
                availableItemPrefabController.SetAvailableVariantGroups(availableVariantGroups);

                if (!availableVariantGroups.Any())
                {
                    Debug.LogError("Failed to set VariantGroup because no variantGroups were found");
                    return;
                }

                var group = availableVariantGroups.First();
                SetVariantGroup(group);
            }
            catch (InvalidOperationException e)
            {
                Debug.LogError($"Failed to set Subcategory to {sc} because:{e.Message}");
                throw;
            }
        }

        public void SetVariantGroup(IVariantGroup group)
        {
            // Rejects a group outside the current category and subcategory before anything
            // changes. The group must be non-null, since its methods are called here.
            if (group.GetCategory() != Category || (group.GetSubcategory() != Subcategory))
            {
                throw new InvalidOperationException($"{group} does not match {Category}.{Subcategory}");
            }

            Log($"Setting VariantGroup to = {group}");

            variantGroup.SetValueAndForceNotify(group);

            var availableItemPrefabs = availableItemPrefabController.GetItemPrefabs(group).ToList();
            availableItemPrefabController.SetAvailableItemPrefabs(availableItemPrefabs);

            // Passing null clears the item selection instead of picking the first prefab, unlike
            // the levels above.
            SetItemPrefab(null);
        }


        public void SetItemPrefab(IAddressableItemPrefab item)
        {
            // Null is accepted and means no item is selected. Any other item must belong to the
            // current VariantGroup.
            if (item != null && !item.GetVariantGroup().Equals(VariantGroup))
            {
                throw new InvalidOperationException($"{item} does not match {VariantGroup}");
            }

            Log($"Setting ItemPrefab to = {item}");
            itemPrefab.SetValueAndForceNotify(item);
        }



        /// <summary>
        /// Calls, with their arguments, compile out unless DEBUG_CATEGORYSELECTIONCONTROLLER is
        /// defined.
        /// </summary>
        [Conditional("DEBUG_CATEGORYSELECTIONCONTROLLER")]
        private static void Log(string msg)
        {
        }

    }
}
