/*
 * Holds the current lists of categories, subcategories, variant groups and item prefabs that a
 * selection may offer, and broadcasts each list whenever it is replaced. The constructor seeds all
 * four lists from the item repository. After that, CategorySelectionController narrows them by
 * calling the Set methods as a selection cascades down. The GetSubCategories, GetVariantGroups and
 * GetItemPrefabs queries read the repository directly, so they see the whole catalog. The
 * GetAvailable methods read the stored lists and drop entries whose string form is Hidden.
 */
using UniRx;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Items;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Controller.Items
{
    public class AvailableItemPrefabController : IAvailableItemPrefabController, IInitializable
    {
        private readonly IItemRepository itemRepository;

        /// <summary>
        /// Each stream emits the stored list itself on every Set call. These are plain Subjects, so
        /// a subscriber only sees replacements made after it subscribes and must call the matching
        /// GetAvailable method for the current list.
        /// </summary>
        public IObservable<IEnumerable<Category>> AvailableCategoriesChanged() => categoriesSubject.AsObservable();
        public IObservable<IEnumerable<Subcategory>> AvailableSubCategoriesChanged() => subCategoriesSubject.AsObservable();
        public IObservable<IEnumerable<IVariantGroup>> AvailableVariantGroupsChanged() => variantGroupsSubject.AsObservable();
        public IObservable<IEnumerable<IAddressableItemPrefab>> AvailableItemPrefabsChanged() => itemPrefabsSubject.AsObservable();

        /// <summary>
        /// The Set methods replace these lists wholesale, and this class never modifies them in
        /// place.
        /// </summary>
        private List<Category> categories = new List<Category>();
        private List<Subcategory> subCategories = new List<Subcategory>();
        private List<IVariantGroup> variantGroups = new List<IVariantGroup>();
        private List<IAddressableItemPrefab> itemPrefabs = new List<IAddressableItemPrefab>();


        /// <summary>
        /// The subjects are typed with IList but exposed as IObservable of IEnumerable. This is
        /// allowed because IObservable is covariant in its element type.
        /// </summary>
        private readonly Subject<IList<Category>> categoriesSubject = new Subject<IList<Category>>();
        private readonly Subject<IList<Subcategory>> subCategoriesSubject = new Subject<IList<Subcategory>>();
        private readonly Subject<IList<IVariantGroup>> variantGroupsSubject = new Subject<IList<IVariantGroup>>();
        private readonly Subject<IList<IAddressableItemPrefab>> itemPrefabsSubject = new Subject<IList<IAddressableItemPrefab>>();

        [Inject]
        public AvailableItemPrefabController(IItemRepository itemRepository)
        {
            this.itemRepository = itemRepository;
            // Seeds all four lists. These emissions happen before any caller can hold a reference
            // to this object, so no subscriber receives them.
            SetAvailableCategories(itemRepository.GetAllCategories());
            SetAvailableSubCategories(itemRepository.GetAllSubCategories());
            SetAvailableVariantGroups(itemRepository.GetAllVariantGroups());
            SetAvailableItemPrefabs(itemRepository.GetAllItemPrefabs());
        }

        /// <summary>
        /// Satisfies IInitializable. The constructor has already seeded the lists, so nothing is
        /// left to do here.
        /// </summary>
        public void Initialize()
        {
        }

        // ###########################################################

        public IEnumerable<Category> GetAvailableCategories()
        {
            // Compares the string form exactly and case-sensitively with Hidden. Where captures
            // the current list when it is called, so a later Set does not change what an already
            // returned sequence yields.
            return categories.Where(c => !c.ToString().Equals("Hidden"));
        }

        public IEnumerable<Subcategory> GetAvailableSubCategories()
        {
            return subCategories.Where(c => !c.ToString().Equals("Hidden"));
        }

        public IEnumerable<IVariantGroup> GetAvailableVariantGroups()
        {
            return variantGroups.Where(c => !c.ToString().Equals("Hidden"));
        }

        public IEnumerable<IAddressableItemPrefab> GetAvailableItemPrefabs()
        {
            return itemPrefabs.Where(c => !c.ToString().Equals("Hidden"));
        }



        public void SetAvailableCategories(IEnumerable<Category> available)
        {
            // Log is conditional, so this whole call is dropped unless DEBUG_ITEMPREFABCONTROLLER
            // is defined. That includes the Count, which would otherwise enumerate the input a
            // first time.
            Log($"Setting available categories=({available.Count()})");
            // ToList snapshots the input, so a deferred query from the repository is evaluated
            // once here and not again by subscribers.
            categories = available.ToList();
            categoriesSubject.OnNext(categories);
        }

        public void SetAvailableSubCategories(IEnumerable<Subcategory> available)
        {
            Log($"Setting available subCategories=({available.Count()})");
            subCategories = available.ToList();
            subCategoriesSubject.OnNext(subCategories);
        }

        public void SetAvailableVariantGroups(IEnumerable<IVariantGroup> available)
        {
            Log($"Setting available variantGroups=({available.Count()})");
            variantGroups = available.ToList();
            variantGroupsSubject.OnNext(variantGroups);
        }

        public void SetAvailableItemPrefabs(IEnumerable<IAddressableItemPrefab> available)
        {
            Log($"Setting available itemPrefabs=({available.Count()})");
            itemPrefabs = available.ToList();
            itemPrefabsSubject.OnNext(itemPrefabs);
        }


        public IEnumerable<Category> GetAllCategories()
        {
            // Passes straight to the repository on each call, so the result is not filtered for
            // Hidden and ignores the stored categories.
            return itemRepository.GetAllCategories();
        }

        public IEnumerable<Subcategory> GetSubCategories(Category category)
        {
            try
            {
                // The repository call runs inside the try, while the Where, Select and Distinct
                // run only when the caller enumerates the result. Example: groups in X/S1, X/S1
                // and X/S2, plus one in Y/S1, give the subcategories S1 then S2 for category X.
                var available = itemRepository.GetAllVariantGroups()
                    .Where(g => g.GetCategory() == category);
                return available
                    .Select(g => g.GetSubcategory())
                    .Distinct();
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get subCategories of {category} because of: {e.Message}");
                throw;
            }
        }

        public IEnumerable<IVariantGroup> GetVariantGroups(Category category, Subcategory subcategory)
        {
            try
            {
                // Matches both category and subcategory with ==, reading the full repository
                // catalog rather than the stored variant group list.
                return itemRepository
                    .GetAllVariantGroups()
                    .Where(g => g.GetCategory() == category && g.GetSubcategory() == subcategory);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get variant groups of {category}.{subcategory} because of: {e.Message}");
                throw;
            }
        }



        public IEnumerable<IAddressableItemPrefab> GetItemPrefabs(IVariantGroup group)
        {
            try
            {
                // Calls Equals on each prefab's variant group, so every prefab reaching this
                // filter needs a non-null group.
                return itemRepository
                    .GetAllItemPrefabs()
                    .Where(i => i.GetVariantGroup().Equals(group));
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get item prefabs of {group} because of: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Calls to this method, with their arguments, are removed at compile time unless
        /// DEBUG_ITEMPREFABCONTROLLER is defined.
        /// </summary>
        [Conditional("DEBUG_ITEMPREFABCONTROLLER")]
        private static void Log(string msg)
        {
        }
    }
}
