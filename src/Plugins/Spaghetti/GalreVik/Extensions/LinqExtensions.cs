/*
 * Lazily concatenates two sequences: nothing is read until enumeration, and second is enumerated
 * only after first is exhausted.
 */
using System.Collections.Generic;

namespace Plugins.Spaghetti.GalreVik.Extensions
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> Append<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            foreach (var v in first)
                yield return v;

            foreach (var v in second)
                yield return v;
        }
    }
}
