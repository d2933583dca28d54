/*
 * Stores one component type T per generic instantiation: values sit in two parallel packed arrays,
 * a dictionary maps each entity to its slot, and listener callbacks fire on add, update, remove
 * and clear. SetComponent either overwrites an existing slot and notifies update listeners, or
 * appends and notifies add listeners. Destroy moves the last element into the vacated slot, so the
 * first Count slots stay packed. Each closed type such as Component<Foo> has its own static
 * arrays, map and listener lists, shared by every caller. ECS calls SetComponent and Destroy, and
 * registers Destroy per entity so that destroying an entity also removes it here.
 */
using System;
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Internal;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    using ECS = Plugins.Spaghetti.GalreVik.TinyECS.Internal.ECS;
    public static class Component<T>
    {
        /// <summary>
        /// Entities[i] owns Components[i]. Only indices below Count hold live data; slots beyond
        /// may keep old values after Destroy or Clear.
        /// </summary>
        public static Entity[] Entities = new Entity[ECS.DefaultAllocationSize];
        public static T[] Components = new T[ECS.DefaultAllocationSize];
        /// <summary>
        /// Number of live entries, which is also the slot the next append writes to.
        /// </summary>
        public static int Count;
        /// <summary>
        /// Kept in step with the arrays on every append and swap-remove, so lookup by entity never
        /// scans the arrays.
        /// </summary>
        private static readonly Dictionary<Entity, int> EntityToIndex = new Dictionary<Entity, int>(ECS.DefaultAllocationSize);

        /// <summary>
        /// Throws KeyNotFoundException from the dictionary indexer when the entity has no T;
        /// TryGetComponent is the non-throwing path.
        /// </summary>
        internal static T Get(Entity entity)
        {
            return Components[EntityToIndex[entity]];
        }

        internal static bool Contains(Entity entity)
        {
            return EntityToIndex.ContainsKey(entity);
        }

        /// <summary>
        /// On a miss, component keeps the value the caller passed in and false is returned.
        /// </summary>
        public static bool TryGetComponent(Entity entity, ref T component)
        {
            if (EntityToIndex.TryGetValue(entity, out int index))
            {
                component = Components[index];
                return true;
            }

            return false;
        }
        
        #region Internal
        internal static void SetComponent(Entity entity, T component)
        {
            // An existing entry is overwritten in place, so its slot and the order of the arrays
            // stay unchanged.
            if (EntityToIndex.TryGetValue(entity, out int index))
            {
                Components[index] = component;
                NotifyUpdate(entity, component);
            }
            else
            {
                // Capacity doubles: starting from DefaultAllocationSize 1, the arrays grow to 2,
                // 4, 8 as Count reaches each length. Both arrays are resized together so their
                // indices stay aligned.
                if (Count >= Components.Length)
                {
                    Array.Resize(ref Components, Count << 1);
                    Array.Resize(ref Entities, Count << 1);
                }
                Entities[Count] = entity;
                Components[Count] = component;
                // Written before Count++ so the map records the slot just filled.
                EntityToIndex[entity] = Count;
                Count++;
                
                // Listeners run after the value is stored, so a listener can already read it back
                // through Get.
                NotifyAdd(entity, component);
            }
        }
        
        internal static void Destroy(Entity entity)
        {
            // An entity without T is ignored, so a second Destroy for the same entity has no
            // effect.
            if (!EntityToIndex.TryGetValue(entity, out int index))
            {
                return;
            }

            // Swap-remove example: with Entities [A, B, C] and Count 3, destroying A sets Count to
            // 2, copies C into slot 0 and points C's map entry at 0. The order of the remaining
            // entries can change.
            Count--;
            Components[index] = Components[Count];
            Entities[index] = Entities[Count];
            
            // The map update must come before Remove. When the removed entity is the last one,
            // index equals Count and this line rewrites the entity's own key, which the following
            // Remove then deletes; in the other order, that key would stay behind.
            EntityToIndex[Entities[Count]] = index;
            EntityToIndex.Remove(entity);

            // Only the entity is passed, because its slot may already hold another entity's value.
            NotifyRemove(entity);
        }

        internal static void Clear()
        {
            // Listeners run before Count and the map are reset, so they still see the old entries;
            // the array contents are not erased afterwards either.
            NotifyClear();
            Count = 0;
            EntityToIndex.Clear();
        }
        #endregion
        
        #region Listeners
        /// <summary>
        /// The parameterless On* listeners receive no entity or value, and NotifyAdd calls them
        /// after every typed add listener.
        /// </summary>
        public static void AddOnAddListener(IOnAddListener listener)
        {
            OnAddListeners.Add(listener);
        }
        
        public static void AddOnUpdateListener(IOnUpdateListener listener)
        {
            OnUpdateListeners.Add(listener);
        }

        public static void AddOnRemoveListener(IOnRemoveListener listener)
        {
            OnRemoveListeners.Add(listener);
        }
        
        /// <summary>
        /// Every public typed add registration, whatever its declared interface, is cast to
        /// IAddListenerT11&lt;T&gt; and stored in the T11 list. The listener must also implement
        /// that interface, or the cast throws InvalidCastException.
        /// </summary>
        public static void AddAddListener(IAddListener<T> listener)
        {
            AddListenersT11.Add((IAddListenerT11<T>)listener);
        }
        
        public static void AddAddListenerT1(IAddListenerT1<T> listener)
        {
            AddListenersT11.Add((IAddListenerT11<T>)listener);
        }
        
        public static void AddAddListenerT2(IAddListenerT2<T> listener)
        {
            AddListenersT11.Add((IAddListenerT11<T>)listener);
        }
        
        public static void AddAddListenerT3(IAddListenerT3<T> listener)
        {
            AddListenersT11.Add((IAddListenerT11<T>)listener);
        }
        
        public static void AddAddListenerT4(IAddListenerT4<T> listener)
        {
            AddListenersT11.Add((IAddListenerT11<T>)listener);
        }

        /// <summary>
        /// The T12 to T14 lists are filled only through these internal methods.
        /// </summary>
        internal static void AddAddListenerT11(IAddListenerT11<T> listener)
        {
            AddListenersT11.Add(listener);
        }
        
        internal static void AddAddListenerT12(IAddListenerT12<T> listener)
        {
            AddListenersT12.Add(listener);
        }
        
        internal static void AddAddListenerT13(IAddListenerT13<T> listener)
        {
            AddListenersT13.Add(listener);
        }
        
        internal static void AddAddListenerT14(IAddListenerT14<T> listener)
        {
            AddListenersT14.Add(listener);
        }
        
        /// <summary>
        /// Like the add registrations, each public typed update registration is cast to
        /// IUpdateListenerT11&lt;T&gt; and goes into the T11 list.
        /// </summary>
        public static void AddUpdateListener(IUpdateListener<T> listener)
        {
            UpdateListenersT11.Add((IUpdateListenerT11<T>)listener);
        }
        
        public static void AddUpdateListenerT1(IUpdateListenerT1<T> listener)
        {
            UpdateListenersT11.Add((IUpdateListenerT11<T>)listener);
        }
        
        public static void AddUpdateListenerT2(IUpdateListenerT2<T> listener)
        {
            UpdateListenersT11.Add((IUpdateListenerT11<T>)listener);
        }
        
        public static void AddUpdateListenerT3(IUpdateListenerT3<T> listener)
        {
            UpdateListenersT11.Add((IUpdateListenerT11<T>)listener);
        }
        
        public static void AddUpdateListenerT4(IUpdateListenerT4<T> listener)
        {
            UpdateListenersT11.Add((IUpdateListenerT11<T>)listener);
        }

        internal static void AddUpdateListenerT11(IUpdateListenerT11<T> listener)
        {
            UpdateListenersT11.Add(listener);
        }
        
        internal static void AddUpdateListenerT12(IUpdateListenerT12<T> listener)
        {
            UpdateListenersT12.Add(listener);
        }
        
        internal static void AddUpdateListenerT13(IUpdateListenerT13<T> listener)
        {
            UpdateListenersT13.Add(listener);
        }
        
        internal static void AddUpdateListenerT14(IUpdateListenerT14<T> listener)
        {
            UpdateListenersT14.Add(listener);
        }

        /// <summary>
        /// Remove and clear listeners are not split by arity and get the same calls for every
        /// component type T.
        /// </summary>
        public static void AddRemoveListener(IRemoveListener listener)
        {
            RemoveListeners.Add(listener);
        }
        
        public static void AddClearListener(IClearListener listener)
        {
            ClearListeners.Add(listener);
        }
        #endregion

        #region Notify
        /// <summary>
        /// Call order for each add is the T11, T12, T13 and T14 lists, then OnAddListeners, each
        /// list in registration order. The loops read Count on every pass, so a listener added to a
        /// list during that list's notification is called as well.
        /// </summary>
        private static void NotifyAdd(Entity entity, T component)
        {
            for (int i = 0; i < AddListenersT11.Count; i++)
            {
                AddListenersT11[i].OnAddT11(entity, component);
            }
            
            for (int i = 0; i < AddListenersT12.Count; i++)
            {
                AddListenersT12[i].OnAddT12(entity, component);
            }
            
            for (int i = 0; i < AddListenersT13.Count; i++)
            {
                AddListenersT13[i].OnAddT13(entity, component);
            }
            
            for (int i = 0; i < AddListenersT14.Count; i++)
            {
                AddListenersT14[i].OnAddT14(entity, component);
            }
            
            for (int i = 0; i < OnAddListeners.Count; i++)
            {
                OnAddListeners[i].OnAdd();
            }
        }
        
        /// <summary>
        /// Runs only when SetComponent overwrites an existing entry, never on first insertion;
        /// lists are called in the same order as in NotifyAdd.
        /// </summary>
        private static void NotifyUpdate(Entity entity, T component)
        {
            for (int i = 0; i < UpdateListenersT11.Count; i++)
            {
                UpdateListenersT11[i].OnUpdateT11(entity, component);
            }
            
            for (int i = 0; i < UpdateListenersT12.Count; i++)
            {
                UpdateListenersT12[i].OnUpdateT12(entity, component);
            }
            
            for (int i = 0; i < UpdateListenersT13.Count; i++)
            {
                UpdateListenersT13[i].OnUpdateT13(entity, component);
            }
            
            for (int i = 0; i < UpdateListenersT14.Count; i++)
            {
                UpdateListenersT14[i].OnUpdateT14(entity, component);
            }
            
            for (int i = 0; i < OnUpdateListeners.Count; i++)
            {
                OnUpdateListeners[i].OnUpdate();
            }
        }
        
        private static void NotifyRemove(Entity entity)
        {
            for (int i = 0; i < RemoveListeners.Count; i++)
            {
                RemoveListeners[i].OnRemove(entity);
            }
            
            for (int i = 0; i < OnRemoveListeners.Count; i++)
            {
                OnRemoveListeners[i].OnRemove();
            }
        }
        
        /// <summary>
        /// Called only from Clear; Destroy notifies RemoveListeners instead.
        /// </summary>
        private static void NotifyClear()
        {
            for (int i = 0; i < ClearListeners.Count; i++)
            {
                ClearListeners[i].OnClear();
            }
        }
        #endregion
        /// <summary>
        /// Nothing in this class removes listeners, and Clear leaves them registered.
        /// </summary>
        private static readonly List<IOnAddListener> OnAddListeners = new List<IOnAddListener>();
        private static readonly List<IAddListenerT11<T>> AddListenersT11 = new List<IAddListenerT11<T>>();
        private static readonly List<IAddListenerT12<T>> AddListenersT12 = new List<IAddListenerT12<T>>();
        private static readonly List<IAddListenerT13<T>> AddListenersT13 = new List<IAddListenerT13<T>>();
        private static readonly List<IAddListenerT14<T>> AddListenersT14 = new List<IAddListenerT14<T>>();

        private static readonly List<IOnUpdateListener> OnUpdateListeners = new List<IOnUpdateListener>();
        private static readonly List<IUpdateListenerT11<T>> UpdateListenersT11 = new List<IUpdateListenerT11<T>>();
        private static readonly List<IUpdateListenerT12<T>> UpdateListenersT12 = new List<IUpdateListenerT12<T>>();
        private static readonly List<IUpdateListenerT13<T>> UpdateListenersT13 = new List<IUpdateListenerT13<T>>();
        private static readonly List<IUpdateListenerT14<T>> UpdateListenersT14 = new List<IUpdateListenerT14<T>>();

        private static readonly List<IOnRemoveListener> OnRemoveListeners = new List<IOnRemoveListener>();
        private static readonly List<IRemoveListener> RemoveListeners = new List<IRemoveListener>();
        private static readonly List<IClearListener> ClearListeners = new List<IClearListener>();
    }
}
