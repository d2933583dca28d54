/*
 * Groups the variant group datasets of one category by subcategory. The groups are kept in a
 * dictionary sorted by subcategory UI name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Enums.Categories;
using Model.VariantGroups;

namespace PrefabDB.Datasets
{
    public class CategoryDataset : IndexedDataset<Category> {
        public readonly SortedDictionary<Subcategory, SubCategoryDataset> SubCategories = new SortedDictionary<Subcategory, SubCategoryDataset>(new SubCategoryDataset.AlphabeticComparer());

        public CategoryDataset(Category category, int index) : base(category, index) {
        }
        
        /// <summary>
        /// Creates a subcategory's dataset on first sight with an index equal to the number of
        /// subcategories so far, which is insertion order; UpdateIndices later replaces that with
        /// the sorted position.
        /// </summary>
        public void Add(VariantGroupDataset group) {
            Subcategory subcategory = group.Key.GetSubcategory();
            if (!this.SubCategories.TryGetValue(subcategory, out SubCategoryDataset set)) {
                this.SubCategories[subcategory] = set = new SubCategoryDataset(subcategory, SubCategories.Count);
            }
            set.Add(@group);
        }
        
        /// <summary>
        /// Renumbers each subcategory by its place in sorted key order and cascades into its
        /// groups. For example, B then A are first indexed 0 and 1; after this call A is 0 and B is
        /// 1.
        /// </summary>
        public void UpdateIndices() {
            Subcategory[] subcategories = SubCategories.Keys.ToArray();
            for (int i = 0; i < SubCategories.Keys.Count; i++) {
                Subcategory subcategory   = subcategories[i];
                SubCategoryDataset subSet = this.SubCategories[subcategory];
                subSet.Index = i;
                subSet.UpdateIndices();
            }
        }
        
        public class AlphabeticComparer : IComparer<Category> {
            public int Compare(Category left, Category right) {
                // Compares UI text ignoring case, then enum order, so two distinct categories
                // never compare equal.
                int result = string.Compare(left.ToStringUI(), right.ToStringUI(), StringComparison.InvariantCultureIgnoreCase);
                if (result != 0) return result;
                return left.CompareTo(right);
            }
        }
        
        /// <summary>
        /// Compiled out unless DEBUG_CATEGORYDATASET is defined.
        /// </summary>
        [Conditional("DEBUG_CATEGORYDATASET")]
        private static void Log(string msg)
        {
        }
    }
}
