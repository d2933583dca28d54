/*
 * Holds four types, with an equality that accepts the same order or any single swap of two
 * positions.
 */
using System;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Internal.Types
{
    public class TypeQuadruple
    {
        private readonly Type t1;
        private readonly Type t2;
        private readonly Type t3;
        private readonly Type t4;
        
        public TypeQuadruple(Type t1, Type t2, Type t3, Type t4)
        {
            this.t1 = t1;
            this.t2 = t2;
            this.t3 = t3;
            this.t4 = t4;
        }

        /// <summary>
        /// Returns false for null and for any object that is not a TypeQuadruple.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is TypeQuadruple typeQuadruple)
            {
                return Equals(typeQuadruple);
            }

            return false;
        }

        private bool Equals(TypeQuadruple other)
        {
            // With distinct types, (A, B, C, D) equals (B, A, C, D) and (A, B, D, C), each of
            // which swaps one pair. It does not equal (B, A, D, C), which swaps two pairs, or (B,
            // C, A, D), which rotates three types.
            return (t1 == other.t1 && t2 == other.t2 && t3 == other.t3 && t4 == other.t4) ||
                   (t1 == other.t2 && t2 == other.t1 && t3 == other.t3 && t4 == other.t4) ||
                   (t1 == other.t3 && t2 == other.t2 && t3 == other.t1 && t4 == other.t4) ||
                   (t1 == other.t4 && t2 == other.t2 && t3 == other.t3 && t4 == other.t1) ||
                   (t1 == other.t1 && t2 == other.t3 && t3 == other.t2 && t4 == other.t4) ||
                   (t1 == other.t1 && t2 == other.t4 && t3 == other.t3 && t4 == other.t2) ||
                   (t1 == other.t1 && t2 == other.t2 && t3 == other.t4 && t4 == other.t3);
        }
    }
}
