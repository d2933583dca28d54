/*
 * A value-type handle wrapping an integer id. Its lifetime and component-changing methods forward
 * to ECS, and its read methods query the Component<T> and Group stores directly.
 */
using Plugins.Spaghetti.GalreVik.TinyECS.Internal;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    using ECS = Plugins.Spaghetti.GalreVik.TinyECS.Internal.ECS;
    public struct Entity
    {
        /// <summary>
        /// The default value, whose id is 0.
        /// </summary>
        public static Entity None = new Entity();

        private readonly int id;

        public Entity(int id)
        {
            this.id = id;
        }
        
        /// <summary>
        /// Hashes by id alone, which is how the dictionaries in ECS and Component&lt;T&gt; bucket
        /// entities.
        /// </summary>
        public override int GetHashCode() 
        {
            return id.GetHashCode();
        }

        public static Entity Create()
        {
            return ECS.Create();
        }

        /// <summary>
        /// Runs the entity's registered component-destroy actions through ECS and makes its id
        /// available again to a later Create.
        /// </summary>
        public void Destroy()
        {
            ECS.Destroy(this);
        }

        /// <summary>
        /// Destroys every live entity's components; afterwards new ids start again at 0.
        /// </summary>
        public static void DestroyAll()
        {
            ECS.Clear();
        }

        public void AddComponent<T>() where T : new()
        {
            ECS.AddComponent<T>(this);
        }
        
        public void SetComponent<T>(T t)
        {
            ECS.SetComponent(this, t);
        }
        
        public void DestroyComponent<T>()
        {
            ECS.DestroyComponent<T>(this);
        }
        
        public bool HasComponent<T>()
        {
            return Component<T>.Contains(this);
        }
        
        public bool HasComponents<T1, T2>()
        {
            return Group<T1, T2>.Contains(this);
        }
        
        public bool HasComponents<T1, T2, T3>()
        {
            return Group<T1, T2, T3>.Contains(this);
        }

        public bool HasComponents<T1, T2, T3, T4>()
        {
            return Group<T1, T2, T3, T4>.Contains(this);
        }

        public T GetComponent<T>()
        {
            // Throws KeyNotFoundException when the entity has no T.
            return Component<T>.Get(this);
        }

        public bool TryGetComponent<T>(ref T component)
        {
            return Component<T>.TryGetComponent(this, ref component);
        }

        public override string ToString()
        {
            return $"Entity.{id}";
        }
    }
}
