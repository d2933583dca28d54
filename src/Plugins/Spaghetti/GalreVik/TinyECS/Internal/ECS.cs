/*
 * Tracks live entities in a packed array with an entity-to-slot map, and pairs each slot with an
 * EntityActionArray of component-destroy callbacks. SetComponent registers Component<T>.Destroy
 * there the first time an entity gets T. Destroy and Clear replay those callbacks, so each
 * component store drops the entity. Destroyed entities are pushed onto a stack, and Create hands
 * them out again, most recently destroyed first.
 */
using System;
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Internal.AnonymousDestruction;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Internal
{
    internal static class ECS
    {
        internal const int DefaultAllocationSize = 1;
        
        private static Entity[] entities = new Entity[DefaultAllocationSize];
        private static EntityActionArray[] deleteEntityActions = new EntityActionArray[DefaultAllocationSize];
        private static int count;
        private static readonly Dictionary<Entity, int> EntityToIndex = new Dictionary<Entity, int>(DefaultAllocationSize);

        private static Entity[] deletedEntities = new Entity[DefaultAllocationSize];
        private static int deletedCount;

        internal static Entity Create()
        {
            if (count >= entities.Length)
            {
                Array.Resize(ref entities, count << 1);
                Array.Resize(ref deleteEntityActions, count << 1);
            }
            if (deletedCount > 0)
            {
                deletedCount--;
                
                entities[count] = deletedEntities[deletedCount];
                // After a Destroy swap, slot count still references the array that moved to the
                // vacated index, so a fresh array is needed here, or two entities would share
                // callbacks.
                deleteEntityActions[count] = new EntityActionArray();
                
                EntityToIndex[entities[count]] = count;
                count++;
                
                return deletedEntities[deletedCount];
            }

            // The new id equals count. Live entities plus recycled ones always equal the ids
            // issued so far, so when the recycle stack is empty, count is the next unused id.
            entities[count] = new Entity(count);
            deleteEntityActions[count] = new EntityActionArray();
            
            EntityToIndex[entities[count]] = count;
            count++;
            
            return entities[count - 1];
        }
        
        internal static void Destroy(Entity entity)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index))
            {
                return;
            }
            var array = deleteEntityActions[index];
            // Each callback removes the entity from one component store before its slot is reused
            // by the last entity.
            for (int i = 0; i < deleteEntityActions[index].Count; i++)
            {
                array[i](entity);
            }
            
            count--;
            entities[index] = entities[count];
            deleteEntityActions[index] = deleteEntityActions[count];
            
            EntityToIndex[entities[index]] = index;
            EntityToIndex.Remove(entity);
            
            // Doubling growth: with deletedCount 1 and length 1, the stack grows to 2.
            if (deletedCount >= deletedEntities.Length)
            {
                Array.Resize(ref deletedEntities, deletedCount << 1);
            }
            
            deletedEntities[deletedCount] = entity;
            deletedCount++;
        }
        
        internal static void Clear()
        {
            for (int i = 0; i < count; i++)
            {
                var array = deleteEntityActions[i];
                for (int j = 0; j < array.Count; j++)
                {
                    array[j](entities[i]);
                }

                // Each entity's callbacks are run and then dropped, so every store is emptied
                // through Component<T>.Destroy and fires remove listeners rather than clear
                // listeners.
                array.Clear();
            }

            count = 0;
            // Recycled ids are forgotten too, so the next Create returns Entity(0).
            deletedCount = 0;
            EntityToIndex.Clear();
        }
        
        internal static void AddComponent<T>(Entity entity) where T : new()
        {
            SetComponent(entity, new T());
        }

        internal static void SetComponent<T>(Entity entity, T t)
        {
            // Checked before storing, because afterwards HasComponent is always true. An entity
            // that is not live in ECS makes the map lookup throw KeyNotFoundException.
            if (!entity.HasComponent<T>())
            {
                deleteEntityActions[EntityToIndex[entity]].Add(Component<T>.Destroy, typeof(T));
            }
            Component<T>.SetComponent(entity, t);
        }
        
        internal static void DestroyComponent<T>(Entity entity)
        {
            Component<T>.Destroy(entity);
            // The value is removed from the store first; the callback is then unregistered so that
            // a later Destroy does not run it. The entity must be live, or the map lookup throws.
            deleteEntityActions[EntityToIndex[entity]].Remove(typeof(T));
        }
    }
}
