/*
 * Keeps a packed, static table of every entity that has components T1, T2 and T3, built by
 * listening to the T1/T2 pair group and to the T3 component store. An entity joins when the second
 * of the two add events arrives: the pair-group add checks for a T3, and the T3 add checks for
 * pair-group membership. Updates are copied into the matching column by index. Removals swap the
 * last row into the hole. Each change is then re-broadcast to this group's own typed and untyped
 * subscribers.
 */
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    /// <summary>
    /// All storage is static, so each closed type (T1, T2, T3) has exactly one table; the private
    /// instance exists only to be handed to upstream stores as their listener.
    /// </summary>
    public class Group<T1, T2, T3> : IAddListenerT1212<T1, T2>, IAddListenerT13<T3>, IUpdateListenerT11<T1>,
        IUpdateListenerT12<T2>, IUpdateListenerT13<T3>, IRemoveListener, IClearListener
    {
        /// <summary>
        /// Number of live rows; only indices 0 to Count-1 of the arrays below hold current data.
        /// </summary>
        public static int Count;
        /// <summary>
        /// Row i of Entities, Components1, Components2 and Components3 describes the same entity,
        /// so all four arrays must be written and resized together.
        /// </summary>
        public static Entity[] Entities = new Entity[1];
        public static T1[] Components1 = new T1[1];
        public static T2[] Components2 = new T2[1];
        public static T3[] Components3 = new T3[1];
        /// <summary>
        /// Maps each member entity to its row, so that updates and removals avoid a linear search;
        /// it is kept in step with Entities on every add and swap.
        /// </summary>
        private static readonly Dictionary<Entity, int> EntityToIndex = new(1);
        private static readonly Group<T1, T2, T3> Instance = new();

        /// <summary>
        /// Untyped subscribers are told only that something changed, with no entity or data, after
        /// the typed subscribers have run.
        /// </summary>
        private static readonly List<IOnAddListener> OnAddListeners = new();
        private static readonly List<IOnUpdateListener> OnUpdateListeners = new();
        private static readonly List<IOnRemoveListener> OnRemoveListeners = new();

        /// <summary>
        /// Each typed update list below is keyed by component type (first digit) and the listener
        /// interface used to deliver it (second digit), so a subscriber can receive this group's
        /// T1, T2 or T3 through whichever interface slot matches its own type order.
        /// </summary>
        private static readonly List<IAddListenerT123123<T1, T2, T3>> AddListenersT123123 = new();
        private static readonly List<IUpdateListenerT11<T1>> UpdateListenersT11 = new();
        private static readonly List<IUpdateListenerT12<T1>> UpdateListenersT12 = new();
        private static readonly List<IUpdateListenerT13<T1>> UpdateListenersT13 = new();
        private static readonly List<IUpdateListenerT14<T1>> UpdateListenersT14 = new();
        private static readonly List<IUpdateListenerT11<T2>> UpdateListenersT21 = new();
        private static readonly List<IUpdateListenerT12<T2>> UpdateListenersT22 = new();
        private static readonly List<IUpdateListenerT13<T2>> UpdateListenersT23 = new();
        private static readonly List<IUpdateListenerT14<T2>> UpdateListenersT24 = new();
        private static readonly List<IUpdateListenerT11<T3>> UpdateListenersT31 = new();
        private static readonly List<IUpdateListenerT12<T3>> UpdateListenersT32 = new();
        private static readonly List<IUpdateListenerT13<T3>> UpdateListenersT33 = new();
        private static readonly List<IUpdateListenerT14<T3>> UpdateListenersT34 = new();
        private static readonly List<IRemoveListener> RemoveListeners = new();
        private static readonly List<IClearListener> ClearListeners = new();

        /// <summary>
        /// Runs before the first use of any static member of this closed type and only registers
        /// listeners; it copies no existing entities, so membership is built from add events
        /// received after it runs.
        /// </summary>
        static Group()
        {
            Debug.Log($"Created Group<{typeof(T1)},{typeof(T2)}>");
            // Listen to the group holding T1 and T2
            Group<T1, T2>.AddAddListenerT1212(Instance);
            Group<T1, T2>.AddUpdateListenerT11(Instance);
            Group<T1, T2>.AddUpdateListenerT22(Instance);
            Group<T1, T2>.AddRemoveListener(Instance);
            Group<T1, T2>.AddClearListener(Instance);

            // Listen to T3
            Component<T3>.AddAddListenerT13(Instance);
            Component<T3>.AddUpdateListenerT13(Instance);
            Component<T3>.AddRemoveListener(Instance);
            Component<T3>.AddClearListener(Instance);
        }

        /// <summary>
        /// Private so that the single static instance is the only listener object.
        /// </summary>
        private Group()
        {
        }

        internal static bool Contains(Entity entity) => EntityToIndex.ContainsKey(entity);

        public static bool TryGetIndex(Entity entity, out int index) => EntityToIndex.TryGetValue(entity, out index);


        /// <summary>
        /// Called when an entity enters the T1/T2 group; it joins here only if it already holds a
        /// T3, whose value is read into the new row.
        /// </summary>
        void IAddListenerT1212<T1, T2>.OnAddT1212(Entity entity, T1 component1, T2 component2)
        {
            var component3 = default(T3);
            if (!Component<T3>.TryGetComponent(entity, ref component3))
            {
                return;
            }

            // Doubling keeps appends amortised constant; for example, with Count 4 and length 4
            // every array grows to 8. Count is never 0 here because the arrays start at length 1.
            if (Count >= Entities.Length)
            {
                System.Array.Resize(ref Entities, Count << 1);
                System.Array.Resize(ref Components1, Count << 1);
                System.Array.Resize(ref Components2, Count << 1);
                System.Array.Resize(ref Components3, Count << 1);
            }

            // The row and its index entry must be written before Count is incremented, so that the
            // new entity is at index Count-1 when subscribers are notified.
            Entities[Count] = entity;
            EntityToIndex[entity] = Count;

            Components1[Count] = component1;
            Components2[Count] = component2;
            Components3[Count] = component3;
            Count++;
            NotifyAdd(entity, component1, component2, component3);
        }

        /// <summary>
        /// Called when an entity gains a T3; it joins only if it is already in the T1/T2 group, and
        /// its T1 and T2 are copied from that group's row.
        /// </summary>
        void IAddListenerT13<T3>.OnAddT13(Entity entity, T3 component3)
        {
            if (!Group<T1, T2>.TryGetIndex(entity, out var index))
            {
                return;
            }

            var component1 = Group<T1, T2>.Components1[index];
            var component2 = Group<T1, T2>.Components2[index];
            if (Count >= Entities.Length)
            {
                System.Array.Resize(ref Entities, Count << 1);
                System.Array.Resize(ref Components1, Count << 1);
                System.Array.Resize(ref Components2, Count << 1);
                System.Array.Resize(ref Components3, Count << 1);
            }

            Entities[Count] = entity;
            EntityToIndex[entity] = Count;

            Components1[Count] = component1;
            Components2[Count] = component2;
            Components3[Count] = component3;
            Count++;
            NotifyAdd(entity, component1, component2, component3);
        }

        /// <summary>
        /// Entities outside this group are ignored, because upstream stores report updates for
        /// every entity, not just members.
        /// </summary>
        void IUpdateListenerT11<T1>.OnUpdateT11(Entity entity, T1 component1)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index))
            {
                return;
            }

            Components1[index] = component1;
            NotifyUpdateT1(entity, component1);
        }

        void IUpdateListenerT12<T2>.OnUpdateT12(Entity entity, T2 component2)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index))
            {
                return;
            }

            Components2[index] = component2;
            NotifyUpdateT2(entity, component2);
        }


        void IUpdateListenerT13<T3>.OnUpdateT13(Entity entity, T3 component3)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index))
            {
                return;
            }

            Components3[index] = component3;
            NotifyUpdateT3(entity, component3);
        }

        /// <summary>
        /// Removes by swapping the last row into the freed slot, so rows stay packed but their
        /// order changes.
        /// </summary>
        void IRemoveListener.OnRemove(Entity entity)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index))
            {
                return;
            }

            // Example: with Count 5, removing row 1 sets Count to 4, copies row 4 into row 1 and
            // re-points that entity's index to 1.
            Count--;
            Entities[index] = Entities[Count];
            Components1[index] = Components1[Count];
            Components2[index] = Components2[Count];
            Components3[index] = Components3[Count];
            // If the removed entity was itself the last row, this briefly re-maps it to its own
            // index, and the next line then deletes the entry, so the order of these two lines
            // matters.
            EntityToIndex[Entities[index]] = index;
            EntityToIndex.Remove(entity);
            NotifyRemove(entity);
        }

        /// <summary>
        /// Only the count and the index map are reset; the arrays keep their length and old
        /// contents, which fall outside the live range.
        /// </summary>
        void IClearListener.OnClear()
        {
            Count = 0;
            EntityToIndex.Clear();
            NotifyClear();
        }


        /// <summary>
        /// Listener lists are never deduplicated, so registering a listener twice means it is
        /// called twice per event.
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

        public static void AddAddListenerT123123(IAddListenerT123123<T1, T2, T3> listener)
        {
            AddListenersT123123.Add(listener);
        }

        public static void AddUpdateListenerT11(IUpdateListenerT11<T1> listener)
        {
            UpdateListenersT11.Add(listener);
        }

        public static void AddUpdateListenerT12(IUpdateListenerT12<T1> listener)
        {
            UpdateListenersT12.Add(listener);
        }

        public static void AddUpdateListenerT13(IUpdateListenerT13<T1> listener)
        {
            UpdateListenersT13.Add(listener);
        }

        public static void AddUpdateListenerT14(IUpdateListenerT14<T1> listener)
        {
            UpdateListenersT14.Add(listener);
        }


        public static void AddUpdateListenerT21(IUpdateListenerT11<T2> listener)
        {
            UpdateListenersT21.Add(listener);
        }

        public static void AddUpdateListenerT22(IUpdateListenerT12<T2> listener)
        {
            UpdateListenersT22.Add(listener);
        }

        public static void AddUpdateListenerT23(IUpdateListenerT13<T2> listener)
        {
            UpdateListenersT23.Add(listener);
        }

        public static void AddUpdateListenerT24(IUpdateListenerT14<T2> listener)
        {
            UpdateListenersT24.Add(listener);
        }

        public static void AddUpdateListenerT31(IUpdateListenerT11<T3> listener)
        {
            UpdateListenersT31.Add(listener);
        }

        public static void AddUpdateListenerT32(IUpdateListenerT12<T3> listener)
        {
            UpdateListenersT32.Add(listener);
        }

        public static void AddUpdateListenerT33(IUpdateListenerT13<T3> listener)
        {
            UpdateListenersT33.Add(listener);
        }

        public static void AddUpdateListenerT34(IUpdateListenerT14<T3> listener)
        {
            UpdateListenersT34.Add(listener);
        }

        public static void AddRemoveListener(IRemoveListener listener)
        {
            RemoveListeners.Add(listener);
        }

        public static void AddClearListener(IClearListener listener)
        {
            ClearListeners.Add(listener);
        }


        /// <summary>
        /// The typed add subscribers run first with the full row data, then the untyped ones.
        /// </summary>
        private static void NotifyAdd(Entity entity, T1 component1, T2 component2, T3 component3)
        {
            for (var i = 0; i < AddListenersT123123.Count; i++)
            {
                AddListenersT123123[i].OnAddT123123(entity, component1, component2, component3);
            }

            for (var i = 0; i < OnAddListeners.Count; i++)
            {
                OnAddListeners[i].OnAdd();
            }
        }

        /// <summary>
        /// A single T1 change is sent to all four T1 interface lists, then to the untyped update
        /// subscribers.
        /// </summary>
        private static void NotifyUpdateT1(Entity entity, T1 component)
        {
            for (var i = 0; i < UpdateListenersT11.Count; i++)
            {
                UpdateListenersT11[i].OnUpdateT11(entity, component);
            }

            for (var i = 0; i < UpdateListenersT12.Count; i++)
            {
                UpdateListenersT12[i].OnUpdateT12(entity, component);
            }

            for (var i = 0; i < UpdateListenersT13.Count; i++)
            {
                UpdateListenersT13[i].OnUpdateT13(entity, component);
            }

            for (var i = 0; i < UpdateListenersT14.Count; i++)
            {
                UpdateListenersT14[i].OnUpdateT14(entity, component);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++)
            {
                OnUpdateListeners[i].OnUpdate();
            }
        }

        /// <summary>
        /// Same order as the T1 case, but carrying the T2 value through the T2 lists.
        /// </summary>
        private static void NotifyUpdateT2(Entity entity, T2 component2)
        {
            for (var i = 0; i < UpdateListenersT21.Count; i++)
            {
                UpdateListenersT21[i].OnUpdateT11(entity, component2);
            }

            for (var i = 0; i < UpdateListenersT22.Count; i++)
            {
                UpdateListenersT22[i].OnUpdateT12(entity, component2);
            }

            for (var i = 0; i < UpdateListenersT23.Count; i++)
            {
                UpdateListenersT23[i].OnUpdateT13(entity, component2);
            }

            for (var i = 0; i < UpdateListenersT24.Count; i++)
            {
                UpdateListenersT24[i].OnUpdateT14(entity, component2);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++)
            {
                OnUpdateListeners[i].OnUpdate();
            }
        }

        /// <summary>
        /// Same order as the T1 case, but carrying the T3 value through the T3 lists.
        /// </summary>
        private static void NotifyUpdateT3(Entity entity, T3 component3)
        {
            for (var i = 0; i < UpdateListenersT31.Count; i++)
            {
                UpdateListenersT31[i].OnUpdateT11(entity, component3);
            }

            for (var i = 0; i < UpdateListenersT32.Count; i++)
            {
                UpdateListenersT32[i].OnUpdateT12(entity, component3);
            }

            for (var i = 0; i < UpdateListenersT33.Count; i++)
            {
                UpdateListenersT33[i].OnUpdateT13(entity, component3);
            }

            for (var i = 0; i < UpdateListenersT34.Count; i++)
            {
                UpdateListenersT34[i].OnUpdateT14(entity, component3);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++)
            {
                OnUpdateListeners[i].OnUpdate();
            }
        }

        /// <summary>
        /// Called after the row is gone, so subscribers that look the entity up here will no longer
        /// find it.
        /// </summary>
        private static void NotifyRemove(Entity entity)
        {
            for (var i = 0; i < RemoveListeners.Count; i++)
            {
                RemoveListeners[i].OnRemove(entity);
            }

            for (var i = 0; i < OnRemoveListeners.Count; i++)
            {
                OnRemoveListeners[i].OnRemove();
            }
        }

        /// <summary>
        /// Only the clear listeners are called; untyped remove or update subscribers get no event
        /// when the group is cleared.
        /// </summary>
        private static void NotifyClear()
        {
            for (var i = 0; i < ClearListeners.Count; i++)
            {
                ClearListeners[i].OnClear();
            }
        }
    }
}
