/*
 * Keeps a packed cache of the entities that have gained both a T1 and a T2 component, held in
 * static parallel arrays that callers can loop over from 0 to Count. One private instance
 * subscribes to the add, update, remove and clear events of Component<T1> and Component<T2>. An
 * add of either type joins the group only when the other component is already present. Updates
 * overwrite the cached copy in place, and a remove from either type swap-removes the entity. After
 * each change the group passes the event on to its own listener lists, so other code can react to
 * the pair.
 */
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    /// <summary>
    /// Each closed generic type has its own static state, so Group&lt;A, B&gt; and Group&lt;B,
    /// A&gt; are separate groups with separate registrations.
    /// </summary>
    public class Group<T1, T2> : IAddListenerT11<T1>, IAddListenerT12<T2>, IUpdateListenerT11<T1>, IUpdateListenerT12<T2>, IRemoveListener, IClearListener
    {
        /// <summary>
        /// Number of live slots. Only indices 0 to Count - 1 of the three arrays hold members, and
        /// later slots can keep old values after a remove or a clear.
        /// </summary>
        public static int Count;
        /// <summary>
        /// Entities, Components1 and Components2 are parallel: slot i of each belongs to the same
        /// entity. They start at length 1 and double when full, and Array.Resize puts a new array
        /// in the field, so a reference held across an add can go stale.
        /// </summary>
        public static Entity[] Entities = new Entity[1];
        public static T1[] Components1 = new T1[1];
        public static T2[] Components2 = new T2[1];

        /// <summary>
        /// Maps each member to its slot in the parallel arrays. It is the membership test for
        /// update and remove events and must change in step with the arrays.
        /// </summary>
        private static readonly Dictionary<Entity, int> EntityToIndex = new Dictionary<Entity, int>(1);
        /// <summary>
        /// The single listener object registered with both component types; the private constructor
        /// keeps it the only instance.
        /// </summary>
        private static readonly Group<T1, T2> Instance = new Group<T1, T2>();

        /// <summary>
        /// Parameterless listeners learn only that something changed, not which entity, and they
        /// run after the typed listeners of the same event.
        /// </summary>
        private static readonly List<IOnAddListener> OnAddListeners = new List<IOnAddListener>();
        private static readonly List<IOnUpdateListener> OnUpdateListeners = new List<IOnUpdateListener>();
        private static readonly List<IOnRemoveListener> OnRemoveListeners = new List<IOnRemoveListener>();
        private static readonly List<IAddListenerT1212<T1,T2>> AddListenersT1212 = new List<IAddListenerT1212<T1, T2>>();
        private static readonly List<IAddListenerT1234<T1, T2>> AddListenersT1234 = new List<IAddListenerT1234<T1, T2>>();
        private static readonly List<IUpdateListenerT11<T1>> UpdateListenersT11 = new List<IUpdateListenerT11<T1>>();
        /// <summary>
        /// The T12 to T14 lists are also dispatched on T1 updates, each through its own callback
        /// name.
        /// </summary>
        private static readonly List<IUpdateListenerT12<T1>> UpdateListenersT12 = new List<IUpdateListenerT12<T1>>();
        private static readonly List<IUpdateListenerT13<T1>> UpdateListenersT13 = new List<IUpdateListenerT13<T1>>();
        private static readonly List<IUpdateListenerT14<T1>> UpdateListenersT14 = new List<IUpdateListenerT14<T1>>();
        private static readonly List<IUpdateListenerT11<T2>> UpdateListenersT21 = new List<IUpdateListenerT11<T2>>();
        private static readonly List<IUpdateListenerT12<T2>> UpdateListenersT22 = new List<IUpdateListenerT12<T2>>();
        private static readonly List<IUpdateListenerT13<T2>> UpdateListenersT23 = new List<IUpdateListenerT13<T2>>();
        private static readonly List<IUpdateListenerT14<T2>> UpdateListenersT24 = new List<IUpdateListenerT14<T2>>();
        private static readonly List<IRemoveListener> RemoveListeners = new List<IRemoveListener>();
        private static readonly List<IClearListener> ClearListeners = new List<IClearListener>();

        private Group() { }

        /// <summary>
        /// Runs once per closed type, before first use of any static member, so reading Count or
        /// Entities is enough to start the subscriptions. T1 adds arrive through OnAddT11 and T2
        /// adds through OnAddT12, so the instance knows which component arrived.
        /// </summary>
        static Group()
        {
            Component<T1>.AddAddListenerT11(Instance);
            Component<T1>.AddUpdateListenerT11(Instance);
            Component<T1>.AddRemoveListener(Instance);
            Component<T1>.AddClearListener(Instance);
            Component<T2>.AddAddListenerT12(Instance);
            Component<T2>.AddUpdateListenerT12(Instance);
            Component<T2>.AddRemoveListener(Instance);
            Component<T2>.AddClearListener(Instance);
        }

        internal static bool Contains(Entity entity)
        {
            return EntityToIndex.ContainsKey(entity);
        }

        /// <summary>
        /// The slot can change when another member is removed, so look it up again after any
        /// remove.
        /// </summary>
        public static bool TryGetIndex(Entity entity, out int index)
        {
            return EntityToIndex.TryGetValue(entity, out index);
        }

        /// <summary>
        /// Fired when an entity gains T1. It joins only if Component&lt;T2&gt; already holds a T2
        /// for it; otherwise a later T2 add does the join in OnAddT12.
        /// </summary>
        void IAddListenerT11<T1>.OnAddT11(Entity entity, T1 component1)
        {
            T2 component2 = default(T2);
            if (!Component<T2>.TryGetComponent(entity, ref component2))
            {
                return;
            }
            // Length starts at 1 and never shrinks, so Count is at least 1 here and doubling it
            // always makes room: Count 1 grows to 2, Count 2 grows to 4.
            if (Count >= Entities.Length)
            {
                System.Array.Resize(ref Entities, Count << 1);
                System.Array.Resize(ref Components1, Count << 1);
                System.Array.Resize(ref Components2, Count << 1);
            }
            Entities[Count] = entity;
            // The index is recorded and Count raised before NotifyAdd, so listeners already see
            // the entity as a member.
            EntityToIndex[entity] = Count;
            Components1[Count] = component1;
            Components2[Count] = component2;
            ++Count;
            NotifyAdd(entity, component1, component2);
        }

        /// <summary>
        /// Mirror of OnAddT11 for an arriving T2: the entity's T1 is read from Component&lt;T1&gt;,
        /// and the new T2 comes from the event.
        /// </summary>
        void IAddListenerT12<T2>.OnAddT12(Entity entity, T2 component2)
        {
            T1 component1 = default(T1);
            if (!Component<T1>.TryGetComponent(entity, ref component1))
            {
                return;
            }
            if (Count >= Entities.Length)
            {
                System.Array.Resize(ref Entities, Count << 1);
                System.Array.Resize(ref Components1, Count << 1);
                System.Array.Resize(ref Components2, Count << 1);
            }
            Entities[Count] = entity;
            EntityToIndex[entity] = Count;
            Components1[Count] = component1;
            Components2[Count] = component2;
            ++Count;
            NotifyAdd(entity, component1, component2);
        }

        /// <summary>
        /// Only members are touched, so an entity with T1 but no T2 is ignored. The new value
        /// replaces the cached copy at its slot before the T1 listeners run.
        /// </summary>
        void IUpdateListenerT11<T1>.OnUpdateT11(Entity entity, T1 component1)
        {
            if (!EntityToIndex.TryGetValue(entity, out int index))
            {
                return;
            }
            Components1[index] = component1;
            NotifyUpdateT1(entity, component1);
        }

        /// <summary>
        /// Same as OnUpdateT11 for T2 values, ending in NotifyUpdateT2.
        /// </summary>
        void IUpdateListenerT12<T2>.OnUpdateT12(Entity entity, T2 component2)
        {
            if (!EntityToIndex.TryGetValue(entity, out int index))
            {
                return;
            }
            Components2[index] = component2;
            NotifyUpdateT2(entity, component2);
        }

        /// <summary>
        /// Registered on both component types, so a remove from either drops the entity. A second
        /// event for the same entity finds no index and returns.
        /// </summary>
        void IRemoveListener.OnRemove(Entity entity)
        {
            if (!EntityToIndex.TryGetValue(entity, out int index))
            {
                return;
            }
            // The last slot moves into the hole to keep the arrays packed. Example: with Count 3,
            // removing index 0 sets Count to 2, copies slot 2 into slot 0 and maps that entity to
            // 0.
            --Count;
            Entities[index] = Entities[Count];
            Components1[index] = Components1[Count];
            Components2[index] = Components2[Count];
            EntityToIndex[Entities[index]] = index;
            // This must follow the remap. When the removed entity was itself in the last slot, the
            // remap writes its own key back, and only this Remove drops it.
            EntityToIndex.Remove(entity);
            NotifyRemove(entity);
        }

        /// <summary>
        /// Fired by a clear on either component type. Only Count and the index map reset; the
        /// arrays keep their size and old contents.
        /// </summary>
        void IClearListener.OnClear()
        {
            Count = 0;
            EntityToIndex.Clear();
            NotifyClear();
        }

        /// <summary>
        /// Registrations are not checked for duplicates, so a listener added twice is called twice.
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
        /// The listener must also implement IAddListenerT1212&lt;T1, T2&gt;; otherwise the cast
        /// throws InvalidCastException at registration.
        /// </summary>
        public static void AddAddListener(IAddListener<T1, T2> listener)
        {
            AddListenersT1212.Add((IAddListenerT1212<T1, T2>)listener);
        }

        internal static void AddAddListenerT1212(IAddListenerT1212<T1, T2> listener)
        {
            AddListenersT1212.Add(listener);
        }

        internal static void AddAddListenerT1234(IAddListenerT1234<T1, T2> listener)
        {
            AddListenersT1234.Add(listener);
        }

        public static void AddUpdateListenerT1(IUpdateListenerT1<T1> listener)
        {
            // The listener must also implement IUpdateListenerT11<T1>, or the cast throws
            // InvalidCastException.
            UpdateListenersT11.Add((IUpdateListenerT11<T1>)listener);
        }

        internal static void AddUpdateListenerT11(IUpdateListenerT11<T1> listener)
        {
            UpdateListenersT11.Add(listener);
        }

        internal static void AddUpdateListenerT12(IUpdateListenerT12<T1> listener)
        {
            UpdateListenersT12.Add(listener);
        }

        internal static void AddUpdateListenerT13(IUpdateListenerT13<T1> listener)
        {
            UpdateListenersT13.Add(listener);
        }

        internal static void AddUpdateListenerT14(IUpdateListenerT14<T1> listener)
        {
            UpdateListenersT14.Add(listener);
        }

        public static void AddUpdateListenerT2(IUpdateListenerT2<T2> listener)
        {
            // Same requirement for T2: the listener must implement IUpdateListenerT11<T2>.
            UpdateListenersT21.Add((IUpdateListenerT11<T2>)listener);
        }

        internal static void AddUpdateListenerT21(IUpdateListenerT11<T2> listener)
        {
            UpdateListenersT21.Add(listener);
        }

        internal static void AddUpdateListenerT22(IUpdateListenerT12<T2> listener)
        {
            UpdateListenersT22.Add(listener);
        }

        internal static void AddUpdateListenerT23(IUpdateListenerT13<T2> listener)
        {
            UpdateListenersT23.Add(listener);
        }

        internal static void AddUpdateListenerT24(IUpdateListenerT14<T2> listener)
        {
            UpdateListenersT24.Add(listener);
        }


        /// <summary>
        /// Remove listeners get the entity after it has left the index map, so Contains and
        /// TryGetIndex already report it absent.
        /// </summary>
        public static void AddRemoveListener(IRemoveListener listener)
        {
            RemoveListeners.Add(listener);
        }

        public static void AddClearListener(IClearListener listener)
        {
            ClearListeners.Add(listener);
        }

        /// <summary>
        /// Runs after the entity is stored. T1212 listeners go before T1234 listeners, and
        /// parameterless listeners go last.
        /// </summary>
        private static void NotifyAdd(Entity entity, T1 component1, T2 component2)
        {
            for (int i = 0; i < AddListenersT1212.Count; ++i)
            {
                AddListenersT1212[i].OnAddT1212(entity, component1, component2);
            }
            for (int i = 0; i < AddListenersT1234.Count; ++i)
            {
                AddListenersT1234[i].OnAddT1234(entity, component1, component2);
            }
            for (int i = 0; i < OnAddListeners.Count; ++i)
            {
                OnAddListeners[i].OnAdd();
            }
        }

        /// <summary>
        /// T1 updates reach the T11 to T14 lists in that order. The shared OnUpdateListeners also
        /// fire for T2 updates, so they cannot tell which component changed.
        /// </summary>
        private static void NotifyUpdateT1(Entity entity, T1 component)
        {
            for (int i = 0; i < UpdateListenersT11.Count; ++i)
            {
                UpdateListenersT11[i].OnUpdateT11(entity, component);
            }
            for (int i = 0; i < UpdateListenersT12.Count; ++i)
            {
                UpdateListenersT12[i].OnUpdateT12(entity, component);
            }
            for (int i = 0; i < UpdateListenersT13.Count; ++i)
            {
                UpdateListenersT13[i].OnUpdateT13(entity, component);
            }
            for (int i = 0; i < UpdateListenersT14.Count; ++i)
            {
                UpdateListenersT14[i].OnUpdateT14(entity, component);
            }
            for (int i = 0; i < OnUpdateListeners.Count; ++i)
            {
                OnUpdateListeners[i].OnUpdate();
            }
        }

        /// <summary>
        /// T2 updates use the same callback names as T1 updates, but are sent through the separate
        /// T21 to T24 lists.
        /// </summary>
        private static void NotifyUpdateT2(Entity entity, T2 component2)
        {
            for (int i = 0; i < UpdateListenersT21.Count; ++i)
            {
                UpdateListenersT21[i].OnUpdateT11(entity, component2);
            }
            for (int i = 0; i < UpdateListenersT22.Count; ++i)
            {
                UpdateListenersT22[i].OnUpdateT12(entity, component2);
            }
            for (int i = 0; i < UpdateListenersT23.Count; ++i)
            {
                UpdateListenersT23[i].OnUpdateT13(entity, component2);
            }
            for (int i = 0; i < UpdateListenersT24.Count; ++i)
            {
                UpdateListenersT24[i].OnUpdateT14(entity, component2);
            }
            for (int i = 0; i < OnUpdateListeners.Count; ++i)
            {
                OnUpdateListeners[i].OnUpdate();
            }
        }

        /// <summary>
        /// Typed remove listeners run first, then the parameterless ones.
        /// </summary>
        private static void NotifyRemove(Entity entity)
        {
            for (int i = 0; i < RemoveListeners.Count; ++i)
            {
                RemoveListeners[i].OnRemove(entity);
            }
            for (int i = 0; i < OnRemoveListeners.Count; ++i)
            {
                OnRemoveListeners[i].OnRemove();
            }
        }

        /// <summary>
        /// Only ClearListeners are told; the parameterless lists have no clear callback.
        /// </summary>
        private static void NotifyClear()
        {
            for (int i = 0; i < ClearListeners.Count; ++i)
            {
                ClearListeners[i].OnClear();
            }
        }
    }
}
