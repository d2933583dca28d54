/*
 * Wraps an item as an indexed dataset and supplies an ordering for item datasets.
 */
using System;
using System.Collections.Generic;
using Main.Galmeno.Application.Model.Behaviour;

namespace PrefabDB.Datasets
{
    public class ItemDataset : IndexedDataset<Item>
    {
        public ItemDataset(Item item, int index) : base(item, index) { }

        public class AlphabeticComparer : IComparer<ItemDataset>
        {
            /// <summary>
            /// Nulls sort first, then variant name ignoring case, with ID breaking ties. Names that
            /// differ only in case still get a fixed order.
            /// </summary>
            public int Compare(ItemDataset x, ItemDataset y)
            {
                if (x == null && y == null) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                int result = string.Compare(x.Key.VariantName, y.Key.VariantName, StringComparison.InvariantCultureIgnoreCase);
                if (result != 0) { return result; }

                return x.Key.ID.CompareTo(y.Key.ID);
            }
        }
    }
}
