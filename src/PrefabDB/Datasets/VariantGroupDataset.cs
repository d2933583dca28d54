/*
 * Keeps the item datasets of one variant group in a list. Callers can sort it and then renumber
 * each entry's Index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Enums.Categories;
using Main.Galmeno.Application.Model.Behaviour;
using Model.VariantGroups;
using UnityEngine;

namespace PrefabDB.Datasets
{
    public class VariantGroupDataset : IndexedDataset<VariantGroup>
    {
        private readonly List<ItemDataset>    items = new List<ItemDataset>();
        public IReadOnlyList<ItemDataset> Items => items;
        
        public VariantGroupDataset(VariantGroup key, int index) : base(key, index) { }

        public void UpdateIndices() {
            for (int i = 0; i < items.Count; i++) {
                items[i].Index = i;
            }
        }

        public void AddItem(Item item)
        {
            // A new item gets the current count as its index, which is its insertion position.
            items.Add(new ItemDataset(item, items.Count));
        }

        /// <summary>
        /// Returns null for an empty group.
        /// </summary>
        public Item GetKeyFirst() => items.FirstOrDefault()?.Key;

        /// <summary>
        /// Sorting leaves Index untouched; call UpdateIndices afterwards so indices match list
        /// positions.
        /// </summary>
        public void Sort(IComparer<ItemDataset> comparer)
        {
            items.Sort(comparer);
        }
        
        public override string ToString()
        {
            // Needs at least one item, since First() throws on an empty list.
            return $"VariantGroup ({Key.GetCategory().ToStringUI()},{Key.GetSubcategory().ToStringUI()},first:{items.First().Key.VariantName},count:{Items.Count})";
        }
        
        public class AlphabeticComparer : IComparer<VariantGroup> {
            public int Compare(VariantGroup x, VariantGroup y) {
                // Nulls sort first, then group name ignoring case, then instance ID, so groups
                // sharing a name stay distinct entries.
                if (x == null && y == null) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                int result = String.Compare(x.GetGroupName(), y.GetGroupName(), StringComparison.InvariantCultureIgnoreCase);
                if (result != 0) { return result; }

                return x.GetInstanceID().CompareTo(y.GetInstanceID());
            }
        }
        
        [Conditional("DEBUG_VARIANTGROUPDATASET")]
        private static void Log(string msg)
        {
        }
    }
}
