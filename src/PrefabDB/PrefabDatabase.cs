/*
 * Builds an in-memory browse tree of item prefabs (category, subcategory, variant group, item) and
 * tracks a cascading selection through it, alongside an ID lookup and query helpers. The
 * constructor splits the injected prefabs: those carrying NonCountable go only into the ID map,
 * and the rest are grouped by VariantGroup, sorted and filed under their category and subcategory.
 * Selecting a level fills the cache for the level below and then publishes through a subject. The
 * constructor's subscriptions react by selecting index 0 of the next level, so one SelectCategory
 * call walks down to an item. The nested query classes read the private tree, caches and ID map of
 * the instance they are given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Enums.Categories;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Model.VariantGroups;
using MessagePack.Resolvers;
using ModestTree;
using PrefabDB.Datasets;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;
using Zenject;
using Debug = UnityEngine.Debug;
using Item = Main.Galmeno.Application.Model.Behaviour.Item;

namespace PrefabDB
{
    [Obsolete("PrefabDatabase is obsolete and should be replaced with the new Controllers")]
    [Preserve]
    [UsedImplicitly]
    public class PrefabDatabase
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        
        /// <summary>
        /// Top of the tree, ordered by CategoryDataset.AlphabeticComparer rather than by insertion,
        /// so the positions set in UpdateIndices and the order of categoryCache both follow that
        /// comparer.
        /// </summary>
        private readonly SortedDictionary<Category, CategoryDataset> database
            = new SortedDictionary<Category, CategoryDataset>(new CategoryDataset.AlphabeticComparer());

        /// <summary>
        /// Each subject serves outside subscribers through the OnXChange properties and also drives
        /// the cascade, because the constructor subscribes the next level's selection to it.
        /// </summary>
        private readonly Subject<CategoryDataset> currentCategorySubject = new Subject<CategoryDataset>();
        private readonly Subject<SubCategoryDataset> currentSubcategorySubject = new Subject<SubCategoryDataset>();
        private readonly Subject<VariantGroupDataset> currentVariantGroupSubject = new Subject<VariantGroupDataset>();
        private readonly Subject<ItemDataset> currentItemSubject = new Subject<ItemDataset>();

        /// <summary>
        /// Keyed by Item.ID and holding every non-null prefab, NonCountable ones included, even
        /// though those never enter the tree.
        /// </summary>
        private readonly Dictionary<int, Item> prefabByUniqueID
            = new Dictionary<int, Item>();

        /// <summary>
        /// Array snapshots of the children of the current selection at each level; the Select
        /// methods index into them, and each stays null until its level is first reached.
        /// </summary>
        private CategoryDataset[] categoryCache;
        private SubCategoryDataset[] subcategoryCache;
        private VariantGroupDataset[] variantGroupCache;
        private ItemDataset[] itemCache;

        public CategoryDataset CurrentCategory { get; private set; }
        public SubCategoryDataset CurrentSubcategory { get; private set; }
        public VariantGroupDataset CurrentVariantGroup { get; private set; }
        public ItemDataset CurrentItem { get; private set; }

        public IObservable<CategoryDataset> OnCategoryChange 
            => currentCategorySubject.AsObservable();
        public IObservable<SubCategoryDataset> OnSubcategoryChange 
            => currentSubcategorySubject.AsObservable();
        public IObservable<VariantGroupDataset> OnVariantGroupChange 
            => currentVariantGroupSubject.AsObservable();
        public IObservable<ItemDataset> OnItemChange 
            => currentItemSubject.AsObservable();

        [Inject]
        public PrefabDatabase([Inject(Id = "ItemPrefabsID")] IEnumerable<Item> prefabs)
        {
            // These prefabs, nulls included, are the ones passed to CreateDatabase and built into
            // the tree; CreateVariantGroups logs and skips the nulls.
            IEnumerable<Item> toExclude = prefabs.Where(i => i == null || i.GetComponent<NonCountable>() == null);
            IEnumerable<Item> dynamicPrefabs = prefabs.Where(i => i != null && i.GetComponent<NonCountable>() != null); // los que tienen el componente nonCountable
            
            foreach (Item item in dynamicPrefabs)
            {
                Log($"GA: adding item: {item.name}");
                // Indexer assignment lets a later NonCountable prefab with the same ID replace an
                // earlier one instead of throwing.
                prefabByUniqueID[item.ID] = item;
            }
            
            // The subscriptions must exist before CreateDatabase runs, because its
            // SelectCategory(0) relies on them to cascade down to the first subcategory, variant
            // group and item.
            OnCategoryChange
                .Subscribe(OnCategoryChanged)
                .AddTo(compositeDisposable);

            OnSubcategoryChange
                .Subscribe(OnSubcategoryChanged)
                .AddTo(compositeDisposable);

            OnVariantGroupChange
                .Subscribe(OnVariantGroupChanged)
                .AddTo(compositeDisposable);

            CreateDatabase(toExclude);
        }
        
        /// <summary>
        /// With DEBUG_PREFABDATABASE undefined, the compiler drops every call to this method,
        /// including evaluation of the interpolated argument; the body is empty either way.
        /// </summary>
        [Conditional("DEBUG_PREFABDATABASE")]
        static void Log(string msg) { }
        
        private void CreateDatabase(IEnumerable<Item> prefabs)
        {
            // Materialises the input once so the grouping pass and the ID pass below do not each
            // re-run the Where query.
            Item[] group = prefabs as Item[] ?? prefabs.ToArray();

            Dictionary<VariantGroup, VariantGroupDataset> variantGroups = CreateVariantGroups(group);

            var alphabeticComparer = new ItemDataset.AlphabeticComparer();
            foreach (KeyValuePair<VariantGroup, VariantGroupDataset> variantGroup in variantGroups)
            {
                // Items are sorted inside each group before the groups are filed, so the item at
                // index 0 that the cascade picks is the first one under
                // ItemDataset.AlphabeticComparer.
                variantGroup.Value.Sort(alphabeticComparer);

                foreach (ItemDataset i in variantGroup.Value.Items)
                {
                    Log($"GA:{i.Key.name}");
                }
            }
            
            
            foreach (KeyValuePair<VariantGroup, VariantGroupDataset> variantGroup in variantGroups)
            {
                Category category = variantGroup.Key.GetCategory();
                if (!database.TryGetValue(variantGroup.Key.GetCategory(), out CategoryDataset categoryDataset))
                {
                    // database.Count is only a provisional index. For example, if category Z is
                    // seen first it gets 0 here, but if a later category sorts before it under the
                    // comparer, UpdateIndices gives Z index 1.
                    database[category] = categoryDataset = new CategoryDataset(category, database.Count);
                }
                
                Subcategory subcategory = variantGroup.Key.GetSubcategory();
                if (!categoryDataset.SubCategories.TryGetValue(subcategory, out SubCategoryDataset subcategoryDataset))
                {
                    // At this point a subcategory's index is its first-seen order within the
                    // category, taken as the count before insertion.
                    categoryDataset.SubCategories[subcategory] = subcategoryDataset = new SubCategoryDataset(subcategory, categoryDataset.SubCategories.Count);
                }
                
                subcategoryDataset.Add(variantGroup.Value);
            }

            // Dictionary.Add throws ArgumentException on a repeated ID, including one already
            // stored from a NonCountable prefab. Prefabs that CreateVariantGroups skipped for a
            // null VariantGroup still get an entry here.
            foreach (Item item in group.Where(i => i != null))
            {
                prefabByUniqueID.Add(item.ID, item);
            }

            // Runs only after every category is inserted, because each insertion can shift the
            // sorted positions of the categories already present.
            UpdateIndices();
            UpdateCategoryCache();

            // With no prefabs in the tree, the subcategory, variant group and item caches are
            // never filled and stay null.
            if (categoryCache.Length != 0)
            {
                SelectCategory(0);
            }
            else
            {
                Debug.LogWarning("Unable select category because categoryCache is empty (no prefabs?)");
            }

            // Runs even after the cascade above picked item 0. It leaves category, subcategory and
            // variant group selected with no item, and publishes null on OnItemChange.
            ClearSelection();
        }

        /// <summary>
        /// Groups prefabs by their VariantGroup object using the dictionary's key equality. Each
        /// new group's index is the number of groups seen before it, so groups are numbered in
        /// first-appearance order; null prefabs and prefabs without a group are logged and skipped.
        /// </summary>
        private Dictionary<VariantGroup, VariantGroupDataset> CreateVariantGroups(IEnumerable<Item> prefabs)
        {
            var result = new Dictionary<VariantGroup, VariantGroupDataset>();
            foreach (Item prefab in prefabs)
            {
                if (prefab == null)
                {
                    Debug.LogError("Failed to create PrefabDB. Received Null-Prefab.");
                    continue;
                }

                if (prefab.VariantGroup == null)
                {
                    Debug.LogError($"Failed to create PrefabDB. Received Null-VariantGroup: {prefab.name}");
                    continue;
                }
                
                if(!result.TryGetValue(prefab.VariantGroup, out VariantGroupDataset variantGroup))
                {
                    result[prefab.VariantGroup] = variantGroup = new VariantGroupDataset(prefab.VariantGroup, result.Count);
                }
                variantGroup.AddItem(prefab);
            }
            return result;
        }

        private void UpdateIndices()
        {
            // Copies the keys because a SortedDictionary key collection cannot be indexed;
            // position in this array is the comparer's order.
            Category[] categories = database.Keys.ToArray();
            for (int categoryIndex = 0; categoryIndex < database.Keys.Count; categoryIndex++)
            {
                Category category = categories[categoryIndex];
                CategoryDataset categoryDataset = database[category];
                categoryDataset.Index = categoryIndex;

                categoryDataset.UpdateIndices();
            }
        }

        private void UpdateCategoryCache() 
            => categoryCache = database.Values.ToArray();
        
        /// <summary>
        /// Requires CurrentCategory to be set, which holds because SelectCategory is the only
        /// caller and calls it after the assignment.
        /// </summary>
        private void UpdateSubcategoryCache() 
            => subcategoryCache = CurrentCategory.SubCategories.Values.ToArray();

        private void UpdateVariantGroupCache()
        {
            variantGroupCache = CurrentSubcategory.VariantGroups.Values.ToArray();

            foreach (VariantGroupDataset vg in variantGroupCache)
            {
                Log($"GA:VG {CurrentItem.Key.name}--{vg.GetKeyFirst()}");
            }
        }

        private void UpdateItemCache() 
            => itemCache = CurrentVariantGroup.Items.ToArray();
        
        /// <summary>
        /// Sets the category and rebuilds subcategoryCache before publishing. The order matters
        /// because the OnCategoryChanged subscriber immediately reads subcategoryCache[0].
        /// </summary>
        public void SelectCategory(int index)
        {
            if (index > categoryCache.Length)
            {
                throw new IndexOutOfRangeException("Tried to select Category 0 but no Category found");
            }
            CurrentCategory = categoryCache[index];

            UpdateSubcategoryCache();

            currentCategorySubject.OnNext(CurrentCategory);
        }

        /// <summary>
        /// Resets to the first subcategory on every category change, which in turn resets the
        /// variant group and item through the next two handlers.
        /// </summary>
        private void OnCategoryChanged(CategoryDataset category) 
            => SelectSubcategory(0);
        
        /// <summary>
        /// Same pattern one level down: it caches the new subcategory's variant groups, then
        /// publishes so that index 0 among them gets selected.
        /// </summary>
        public void SelectSubcategory(int index)
        {
            CurrentSubcategory = subcategoryCache[index];

            UpdateVariantGroupCache();

            currentSubcategorySubject.OnNext(CurrentSubcategory);
        }

        private void OnSubcategoryChanged(SubCategoryDataset subCategory) 
            => SelectVariantGroup(0);
        
        /// <summary>
        /// Fills itemCache from the chosen group before publishing, since OnVariantGroupChanged
        /// then reads itemCache[0].
        /// </summary>
        public void SelectVariantGroup(int index)
        {
            CurrentVariantGroup = variantGroupCache[index];

            UpdateItemCache();

            currentVariantGroupSubject.OnNext(CurrentVariantGroup);
        }
        
        private void OnVariantGroupChanged(VariantGroupDataset variantGroup) 
            => SelectItem(0);
        

        /// <summary>
        /// Last level of the cascade; no handler inside this class subscribes to
        /// currentItemSubject.
        /// </summary>
        public void SelectItem(int index)
        {
            CurrentItem = itemCache[index];

            currentItemSubject.OnNext(CurrentItem);
        }
        
        /// <summary>
        /// Returns the position of set among the current group's items. It returns -1 when the
        /// cache is missing, empty or lacks set; Array.IndexOf compares with Equals.
        /// </summary>
        public int itemIndexCached(ItemDataset set)
        {
            if (itemCache == null || itemCache.Length == 0)
            {
                return -1;
            }
            
            return Array.IndexOf(itemCache, set);
        }
        
        /// <summary>
        /// Only the item level is cleared. The item cache and the higher selections remain, so
        /// SelectItem can pick again without reselecting a group.
        /// </summary>
        public void ClearSelection()
        {
            CurrentItem = null;
            currentItemSubject.OnNext(CurrentItem);
        }
        
        /// <summary>
        /// Base for the query classes; as nested types they can read the database's private fields
        /// through Database.
        /// </summary>
        public class PrefabQuery
        {
            protected readonly PrefabDatabase Database;

            protected PrefabQuery(PrefabDatabase database) 
                => Database = database;
        }

        /// <summary>
        /// Preserve stops Unity's managed code stripping from removing this class and its
        /// constructor.
        /// </summary>
        [Preserve]
        public class AllPrefabQuery : PrefabQuery {

            [Preserve]
            public AllPrefabQuery(PrefabDatabase database) : base(database) {
            }

            /// <summary>
            /// ReadOnlyDictionary wraps the live map rather than copying it, so callers see its
            /// contents but cannot modify them.
            /// </summary>
            public ReadOnlyDictionary<int, Item> Fetch() => new ReadOnlyDictionary<int, Item>(Database.prefabByUniqueID);
        }
        
        public class CategoryQuery : PrefabQuery
        {
            private List<CategoryDataset> result;

            public CategoryQuery(PrefabDatabase database) : base(database) { }

            /// <summary>
            /// Copies categoryCache into a new list on each call, so callers can modify the result
            /// without affecting the database.
            /// </summary>
            public List<CategoryDataset> FetchCurrent() => Database.categoryCache.ToList();
        }

        public class SubCategoryQuery : PrefabQuery
        {
            private List<SubCategoryDataset> result;

            public SubCategoryQuery(PrefabDatabase database) : base(database) { }

            /// <summary>
            /// subcategoryCache is filled only by SelectCategory, so with no categories it stays
            /// null and ToList throws ArgumentNullException.
            /// </summary>
            public List<SubCategoryDataset> FetchCurrent() => Database.subcategoryCache.ToList();
        }

        public class VariantGroupQuery : PrefabQuery
        {
            public VariantGroupQuery(PrefabDatabase database) : base(database) { }

            public List<VariantGroupDataset> FetchCurrent() => Database.variantGroupCache.ToList();
        }

        public class ItemQuery : PrefabQuery
        {
            public ItemQuery(PrefabDatabase database) : base(database) { }

            /// <summary>
            /// Returns a copy of the current group's items. itemCache is null only if no variant
            /// group was ever selected, which, given the constructor's cascade, means the tree is
            /// empty.
            /// </summary>
            public List<ItemDataset> FetchCurrent()
            {
                if (Database.itemCache != null)
                {
                    Log($"GA FetchCurrent {Database.itemCache.Length}");
                    return Database.itemCache.ToList();
                }
                else
                {
                    Debug.LogWarning("Unable to FetchCurrent. No Prefabs?");
                    return Enumerable.Empty<ItemDataset>().ToList();
                }
            }

            /// <summary>
            /// Walks the category, subcategory and variant group of the item's VariantGroup,
            /// returning an empty list as soon as a level is absent. On success it returns the
            /// group's Items object itself.
            /// </summary>
            public IReadOnlyList<ItemDataset> FetchVariants(Item item)
            { 
                SortedDictionary<Category, CategoryDataset> database = Database.database;
                VariantGroup variantGroup = item.VariantGroup;

                if (!database.ContainsKey(variantGroup.GetCategory()))
                    return Enumerable.Empty<ItemDataset>().ToList();
                
                CategoryDataset categoryDataset = database[variantGroup.GetCategory()];
                if (!categoryDataset.SubCategories.ContainsKey(variantGroup.GetSubcategory()))
                    return Enumerable.Empty<ItemDataset>().ToList();

                SubCategoryDataset subcategoryDataset = categoryDataset.SubCategories[variantGroup.GetSubcategory()];
                if (!subcategoryDataset.VariantGroups.ContainsKey(variantGroup))
                    return Enumerable.Empty<ItemDataset>().ToList();
                
                return subcategoryDataset.VariantGroups[variantGroup].Items;
            }

            /// <summary>
            /// Unlike FetchVariants, this does not check for missing keys, so an absent category
            /// makes the SortedDictionary indexer throw KeyNotFoundException. The items of every
            /// variant group in the subcategory are concatenated into one new list.
            /// </summary>
            public IReadOnlyList<ItemDataset> FetchItems(Category category, Subcategory subcategory)
                => Database.database[category].SubCategories[subcategory].VariantGroups
                    .SelectMany(group => group.Value.Items).ToList();
            
            /// <summary>
            /// Returns null for an unknown ID instead of throwing, and finds NonCountable prefabs
            /// as well as tree items.
            /// </summary>
            public Item FetchItem(int id)
            {
                Database.prefabByUniqueID.TryGetValue(id, out Item item);
                return item;
            }
        }

        public class ItemComponentQuery<T> : PrefabQuery
            where T : Component
        {
            public ItemComponentQuery(PrefabDatabase database) 
                : base(database) { }

            /// <summary>
            /// Flattens the whole tree on every call and keeps items whose prefab has a T
            /// component, so NonCountable prefabs, which are not in the tree, never appear.
            /// </summary>
            public IReadOnlyList<ItemDataset> FetchAllItems() 
                => Database.database
                    .SelectMany(c => c.Value.SubCategories)
                    .SelectMany(sub => sub.Value.VariantGroups)
                    .SelectMany(group => group.Value.Items)
                    .Where(item => item.Key.GetComponent<T>() != null).ToList();
        }

        public class ItemQuery<T> : PrefabQuery
            where T : Component
        {
            /// <summary>
            /// Holds a deferred LINQ query rather than a list: each Fetch enumerates the tree
            /// again, so results reflect its contents at call time.
            /// </summary>
            private IEnumerable<ItemDataset> allItemsCache;
            public ItemQuery(PrefabDatabase database) : base(database)
                => Refresh();

            public void Refresh()
            {
                SortedDictionary<Category, CategoryDataset> database = Database.database;
                
                allItemsCache = database
                    .SelectMany(c => c.Value.SubCategories)
                    .SelectMany(s => s.Value.VariantGroups)
                    .SelectMany(g => g.Value.Items);
            }

            public IReadOnlyList<T> Fetch() 
                => allItemsCache
                    .Select(i => i.Key.GetComponent<T>())
                    .Where(t => t != null).ToList();

            /// <summary>
            /// Uses the dictionary indexer, so an unknown ID throws KeyNotFoundException; a known
            /// prefab without T yields null from GetComponent.
            /// </summary>
            public T Fetch(int id) 
                => Database.prefabByUniqueID[id].GetComponent<T>();
        }

        /// <summary>
        /// Applies a two-step filter: from all tree items it takes those with a TWhere component,
        /// then returns the TGet on the same GameObject. For example, with three items where two
        /// have TWhere and only one of those also has TGet, Fetch returns one element.
        /// </summary>
        public class ItemQuery<TWhere, TGet> : PrefabQuery
            where TWhere : Component
            where TGet : Component
        {
            /// <summary>
            /// Like the single-type query, this is a deferred query that is re-enumerated on each
            /// Fetch.
            /// </summary>
            private IEnumerable<ItemDataset> allItemsCache;
            public ItemQuery(PrefabDatabase database) : base(database)
                => Refresh();

            public void Refresh()
            {
                SortedDictionary<Category, CategoryDataset> database = Database.database;
                
                allItemsCache = database
                    .SelectMany(c => c.Value.SubCategories)
                    .SelectMany(s => s.Value.VariantGroups)
                    .SelectMany(g => g.Value.Items);
            }

            public IReadOnlyList<TGet> Fetch() 
                => allItemsCache
                    .Select(i => i.Key.GetComponent<TWhere>())
                    .Where(t => t != null)
                    .Select(t => t.GetComponent<TGet>())
                    .Where(t => t != null).ToList();
        }
    }
}
