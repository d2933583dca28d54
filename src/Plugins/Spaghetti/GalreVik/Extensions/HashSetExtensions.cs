/*
 * Adds each item of a sequence to the set; HashSet.Add ignores duplicates.
 */
using System.Collections.Generic;

namespace Plugins.Spaghetti.GalreVik.Extensions
{
    public static class HashSetExtensions
    {
        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> collection)
        {
            foreach (var val in collection)
            {
                set.Add(val);
            }
        }
    }
}
