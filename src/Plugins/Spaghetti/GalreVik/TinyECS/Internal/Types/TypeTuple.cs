/*
 * Holds a pair of types whose equality ignores order, so (A, B) equals (B, A).
 */
using System;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Internal.Types
{
    public class TypeTuple
    {
        public Type T1;
        public Type T2;
        
        public TypeTuple(Type t1, Type t2)
        {
            T1 = t1;
            T2 = t2;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            if (obj is TypeTuple other)
            {
                return Equals(other);
            }

            return false;
        }

        public bool Equals(TypeTuple other)
        {
            // && binds tighter than ||, so this reads as the same order or the swapped order.
            return T1 == other.T1 && T2 == other.T2 || T1 == other.T2 && T2 == other.T1;
        }
    }
}
