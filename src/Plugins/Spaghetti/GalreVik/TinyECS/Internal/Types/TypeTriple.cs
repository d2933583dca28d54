/*
 * Holds three types, with an equality that accepts the same order or one swapped pair.
 */
using System;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Internal.Types
{
    public class TypeTriple
    {
        private readonly Type t1;
        private readonly Type t2;
        private readonly Type t3;
        
        public TypeTriple(Type t1, Type t2, Type t3)
        {
            this.t1 = t1;
            this.t2 = t2;
            this.t3 = t3;
        }

        /// <summary>
        /// Returns false for null and for any object that is not a TypeTriple.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is TypeTriple typeTriple)
            {
                return Equals(typeTriple);
            }

            return false;
        }

        private bool Equals(TypeTriple other)
        {
            // With distinct types, (A, B, C) equals (B, A, C), (A, C, B) and (C, B, A), but not
            // the rotations (B, C, A) or (C, A, B).
            return (t1 == other.t1 && t2 == other.t2 && t3 == other.t3) || 
                   (t1 == other.t2 && t2 == other.t1 && t3 == other.t3) || 
                   (t1 == other.t1 && t2 == other.t3 && t3 == other.t2) || 
                   (t1 == other.t3 && t2 == other.t2 && t3 == other.t1);
        }
    }
}
