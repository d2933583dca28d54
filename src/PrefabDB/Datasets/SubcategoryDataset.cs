/*
 * Holds the variant groups of one subcategory in a dictionary sorted by group name and renumbers
 * them in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Enums.Categories;
using Model.VariantGroups;

namespace PrefabDB.Datasets
{
    public class SubCategoryDataset : IndexedDataset<Subcategory> {
        private      readonly SortedDictionary<VariantGroup, VariantGroupDataset> variantGroups = new SortedDictionary<VariantGroup, VariantGroupDataset>(new VariantGroupDataset.AlphabeticComparer());
        public IReadOnlyDictionary<VariantGroup, VariantGroupDataset> VariantGroups => variantGroups;
        
        public SubCategoryDataset(Subcategory subcategory, int index) : base(subcategory, index) { }

        /// <summary>
        /// Stores the group under its own key, so a group the comparer treats as equal, meaning
        /// same name and same instance ID, replaces the earlier entry.
        /// </summary>
        public void Add(VariantGroupDataset group)
        {
            VariantGroup key   = group.Key;
            this.variantGroups[key] = group;
        }
        
        /// <summary>
        /// Index i becomes the group's position in sorted key order; each group then renumbers its
        /// own items.
        /// </summary>
        public void UpdateIndices() {
            VariantGroup[] tensiideStrings = variantGroups.Keys.ToArray();
            for (int i = 0; i < variantGroups.Keys.Count; i++) {
                VariantGroup    tensiidGroup = tensiideStrings[i];
                VariantGroupDataset dataset      = this.variantGroups[tensiidGroup];
                dataset.Index = i;
                dataset.UpdateIndices();
            }
        }

        public class AlphabeticComparer : IComparer<Subcategory> {
            public int Compare(Subcategory left, Subcategory right) {
                // Compares UI name ignoring case, then enum order as the tie-breaker.
                int result = String.Compare(left.ToStringUI(), right.ToStringUI(), StringComparison.InvariantCultureIgnoreCase);
                if (result != 0) return result;
                return left.CompareTo(right);
            }
        }
        
        /// <summary>
        /// Compiled out unless DEBUG_SUBCATEGORYDATASET is defined.
        /// </summary>
        [Conditional("DEBUG_SUBCATEGORYDATASET")]
        private static void Log(string msg)
        {
        }
    }
}
