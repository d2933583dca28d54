/*
 * Keeps one static map per type T from an object to its entity, so an entity can be found from,
 * say, a Transform, as the parent walk in Lookup does.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    public static class Lookup<T>
        where T : class
    {
        private static readonly Dictionary<T, Entity> ComponentToEntity = new Dictionary<T, Entity>();

        [ContractAnnotation("component:null=>halt;")]
        public static void Add(T component, Entity entity)
        {
            // Dictionary.Add throws if the object is null or already mapped, so each object maps
            // to exactly one entity.
            ComponentToEntity.Add(component, entity);
        }

        [ContractAnnotation("component:null=>halt;")]
        public static void Remove(T component)
        {
            // Removing an unmapped object does nothing.
            ComponentToEntity.Remove(component);
        }

        public static Entity Get(T component)
        {
            // Throws KeyNotFoundException when the object is unmapped; TryGetEntity is the
            // non-throwing form, and GetEntity behaves the same as this method.
            return ComponentToEntity[component];
        }

        public static void Clear()
        {
            // Clearing affects only this T's map; maps for other types are separate static fields.
            ComponentToEntity.Clear();
        }

        public static int Count()
        {
            return ComponentToEntity.Count;
        }

        public static bool Contains(T component)
        {
            return ComponentToEntity.ContainsKey(component);
        }

        public static bool TryGetEntity(T component, out Entity entity)
        {
            return ComponentToEntity.TryGetValue(component, out entity);
        }

        public static Entity GetEntity(T component)
        {
            return ComponentToEntity[component];
        }
    }
}
