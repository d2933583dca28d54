/*
 * Holds, for one entity, a set of callbacks keyed by component type, each run when that entity is
 * destroyed. Adding a type that is already present is ignored. Removal moves the last entry into
 * the gap, so indices 0 to Count-1 stay packed for the ECS loops that use the indexer.
 */
using System;
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Internal.AnonymousDestruction
{
    internal class EntityActionArray
    {
        private Type[] types = new Type[ECS.DefaultAllocationSize];
        private Action<Entity>[] actions = new Action<Entity>[ECS.DefaultAllocationSize];
        private readonly Dictionary<Type, int> typeToIndex = new Dictionary<Type, int>();
        
        public int Count;

        internal void Add(Action<Entity> action, Type type)
        {
            // A second Add for the same type keeps the first action and does nothing.
            if (typeToIndex.ContainsKey(type))
            {
                return;
            }
            // Same doubling growth as the component stores; both arrays are resized together to
            // keep indices aligned.
            if (Count >= actions.Length)
            {
                Array.Resize(ref actions, Count << 1);
                Array.Resize(ref types, Count << 1);
            }

            actions[Count] = action;
            types[Count] = type;
            typeToIndex[type] = Count;
            
            Count++;
        }

        internal void Remove(Type type)
        {
            if (!typeToIndex.TryGetValue(type, out var index))
            {
                return;
            }

            Count--;
            actions[index] = actions[Count];
            types[index] = types[Count];
            // As in Component<T>.Destroy, the map update comes before Remove, so removing the last
            // entry leaves no key behind.
            typeToIndex[types[index]] = index;
            typeToIndex.Remove(type);
        }

        internal Action<Entity> this[int index] => actions[index];

        internal void Clear()
        {
            // The array slots are not cleared; setting Count to 0 hides them.
            Count = 0;
            typeToIndex.Clear();
        }
    }
}
