/*
 * Records type combinations in three lists, one per arity, each call appending one record. Because
 * of the Conditional attributes, calls to these methods are compiled only when UNITY_EDITOR or
 * DEBUG is defined and are dropped from other builds. Nothing in this class reads the lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Internal.Types
{
    internal static class GroupOrderChecker
    {
        private static readonly List<TypeTuple> Tuples = new List<TypeTuple>();
        private static readonly List<TypeTriple> Triples = new List<TypeTriple>();
        private static readonly List<TypeQuadruple> Quadruples = new List<TypeQuadruple>();

        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        internal static void EnsureUniqueness(Type t1, Type t2)
        {
            // TypeTuple equality ignores order, so a record of (A, B) compares equal to one of (B,
            // A).
            var typeTuple = new TypeTuple(t1, t2);
            Tuples.Add(typeTuple);
        }
        
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        internal static void EnsureUniqueness(Type t1, Type t2, Type t3)
        {
            var typeTriple = new TypeTriple(t1, t2, t3);
            Triples.Add(typeTriple);
        }
        
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        internal static void EnsureUniqueness(Type t1, Type t2, Type t3, Type t4)
        {
            var typeQuadruple = new TypeQuadruple(t1, t2, t3, t4);
            Quadruples.Add(typeQuadruple);
        }
    }
}
