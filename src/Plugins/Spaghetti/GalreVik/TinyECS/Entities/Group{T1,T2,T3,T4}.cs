/*
 * Keeps a packed static table of the entities that hold all four component types, built from the
 * two pair tables Group<T1, T2> and Group<T3, T4>. The static constructor registers the single
 * private instance as a listener on both pair groups. When either side reports an add, the
 * instance checks the other side, and if the entity is there too it copies all four components
 * into parallel arrays. Later updates, removals and clears from the pair groups are mirrored into
 * these arrays and then passed on to this group's own listeners.
 */
using System;
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    /// <summary>
    /// The pair-group listener interfaces are implemented explicitly, so those callbacks are
    /// reachable only through the interfaces, and only the one private instance receives them.
    /// </summary>
    public class Group<T1, T2, T3, T4> :
        IAddListenerT1212<T1, T2>,
        IAddListenerT1234<T3, T4>,
        IUpdateListenerT11<T1>,
        IUpdateListenerT12<T2>,
        IUpdateListenerT13<T3>,
        IUpdateListenerT14<T4>,
        IRemoveListener,
        IClearListener
    {
        /// <summary>
        /// Number of live rows. Only indices below Count in the five arrays hold current data; rows
        /// from Count onward may still hold values left over from removals or a clear.
        /// </summary>
        public static int Count;

        /// <summary>
        /// Parallel arrays: index i in Entities and in Components1 to Components4 describes one
        /// entity. Each starts at length 1 and is replaced by a new array when it grows, so a
        /// reference kept from before an add may miss the new rows.
        /// </summary>
        public static Entity[] Entities = new Entity[1];
        public static T1[] Components1 = new T1[1];
        public static T2[] Components2 = new T2[1];
        public static T3[] Components3 = new T3[1];
        public static T4[] Components4 = new T4[1];

        /// <summary>
        /// Maps each member entity to its row, and is kept in step with Entities on every add and
        /// swap-removal.
        /// </summary>
        private static readonly Dictionary<Entity, int> EntityToIndex = new Dictionary<Entity, int>(1);
        /// <summary>
        /// Static field initializers run before the static constructor body, including the listener
        /// lists declared below it, so this instance and every list already exist when the
        /// constructor registers it.
        /// </summary>
        private static readonly Group<T1, T2, T3, T4> Instance = new Group<T1, T2, T3, T4>();

        /// <summary>
        /// Runs once per closed generic type, the first time the type is touched. Adds on the pair
        /// groups before that are not replayed here, since this group only hears about later ones.
        /// </summary>
        static Group()
        {
            Debug.Log($"Created Group<{typeof(T1)},{typeof(T2)}>");

            // Subscribes to adds, to T1 and T2 updates, and to removals and clears of the first
            // pair.
            Group<T1, T2>.AddAddListenerT1212(Instance);
            Group<T1, T2>.AddUpdateListenerT11(Instance);
            Group<T1, T2>.AddUpdateListenerT22(Instance);
            Group<T1, T2>.AddRemoveListener(Instance);
            Group<T1, T2>.AddClearListener(Instance);

            // The same subscriptions on the second pair, so a removal or clear from either pair
            // drops the entity, or all rows, here.
            Group<T3, T4>.AddAddListenerT1234(Instance);
            Group<T3, T4>.AddUpdateListenerT13(Instance);
            Group<T3, T4>.AddUpdateListenerT24(Instance);

            Group<T3, T4>.AddRemoveListener(Instance);
            Group<T3, T4>.AddClearListener(Instance);
        }

        /// <summary>
        /// Parameterless listeners, called after the typed listeners in each notify method.
        /// </summary>
        private static readonly List<IOnAddListener> OnAddListeners = new List<IOnAddListener>();
        private static readonly List<IOnUpdateListener> OnUpdateListeners = new List<IOnUpdateListener>();
        private static readonly List<IOnRemoveListener> OnRemoveListeners = new List<IOnRemoveListener>();

        /// <summary>
        /// Receivers of all four components whenever a row is appended.
        /// </summary>
        private static readonly List<IAddListenerT12341234<T1, T2, T3, T4>> AddListenersT12341234 = new List<IAddListenerT12341234<T1, T2, T3, T4>>();

        // T1 component version of update
        private static readonly List<IUpdateListenerT11<T1>> UpdateListenersT11 = new List<IUpdateListenerT11<T1>>();
        private static readonly List<IUpdateListenerT12<T1>> UpdateListenersT12 = new List<IUpdateListenerT12<T1>>();
        private static readonly List<IUpdateListenerT13<T1>> UpdateListenersT13 = new List<IUpdateListenerT13<T1>>();
        private static readonly List<IUpdateListenerT14<T1>> UpdateListenersT14 = new List<IUpdateListenerT14<T1>>();

        // T2 component version of update
        private static readonly List<IUpdateListenerT11<T2>> UpdateListenersT21 = new List<IUpdateListenerT11<T2>>();
        private static readonly List<IUpdateListenerT12<T2>> UpdateListenersT22 = new List<IUpdateListenerT12<T2>>();
        private static readonly List<IUpdateListenerT13<T2>> UpdateListenersT23 = new List<IUpdateListenerT13<T2>>();
        private static readonly List<IUpdateListenerT14<T2>> UpdateListenersT24 = new List<IUpdateListenerT14<T2>>();

        // T3 component version of update
        private static readonly List<IUpdateListenerT11<T3>> UpdateListenersT31 = new List<IUpdateListenerT11<T3>>();
        private static readonly List<IUpdateListenerT12<T3>> UpdateListenersT32 = new List<IUpdateListenerT12<T3>>();
        private static readonly List<IUpdateListenerT13<T3>> UpdateListenersT33 = new List<IUpdateListenerT13<T3>>();
        private static readonly List<IUpdateListenerT14<T3>> UpdateListenersT34 = new List<IUpdateListenerT14<T3>>();
        
        // T4 component version of update 
        private static readonly List<IUpdateListenerT11<T4>> UpdateListenersT41 = new List<IUpdateListenerT11<T4>>();
        private static readonly List<IUpdateListenerT12<T4>> UpdateListenersT42 = new List<IUpdateListenerT12<T4>>();
        private static readonly List<IUpdateListenerT13<T4>> UpdateListenersT43 = new List<IUpdateListenerT13<T4>>();
        private static readonly List<IUpdateListenerT14<T4>> UpdateListenersT44 = new List<IUpdateListenerT14<T4>>();

        private static readonly List<IRemoveListener> RemoveListeners = new List<IRemoveListener>();
        private static readonly List<IClearListener> ClearListeners = new List<IClearListener>();

        /// <summary>
        /// Private, so Instance stays the only object receiving the pair groups' callbacks.
        /// </summary>
        private Group()
        {
        }

        internal static bool Contains(Entity entity)
        {
            return EntityToIndex.ContainsKey(entity);
        }

        /// <summary>
        /// Gives an entity's row for reading the public arrays. It returns false with index 0 when
        /// the entity is not a member.
        /// </summary>
        public static bool TryGetIndex(Entity entity, out int index)
        {
            return EntityToIndex.TryGetValue(entity, out index);
        }

        // listeners
        void IAddListenerT1212<T1, T2>.OnAddT1212(Entity entity, T1 component1, T2 component2)
        {
            // Called when the first pair gains an entity. The entity joins here only if the second
            // pair already holds it, and T3 and T4 are read from that pair's row; the reverse case
            // is handled in OnAddT1234.
            if (!Group<T3, T4>.TryGetIndex(entity, out var index)) return;

            var component3 = Group<T3, T4>.Components1[index];
            var component4 = Group<T3, T4>.Components2[index];

            // Doubles capacity when full, so lengths go 1, 2, 4, 8. Count is at least 1 whenever
            // this runs because the arrays start at length 1, so Count * 2 always exceeds the
            // current length.
            if (Count >= Entities.Length)
            {
                Array.Resize(ref Entities, Count * 2);
                Array.Resize(ref Components1, Count * 2);
                Array.Resize(ref Components2, Count * 2);
                Array.Resize(ref Components3, Count * 2);
                Array.Resize(ref Components4, Count * 2);
            }

            Entities[Count] = entity;
            // Written before Count is incremented, so the map records the row just filled.
            EntityToIndex[entity] = Count;

            Components1[Count] = component1;
            Components2[Count] = component2;
            Components3[Count] = component3;
            Components4[Count] = component4;

            Count++;

            // Runs after Count is incremented, so listeners can already find the new row.
            NotifyAdd(entity, component1, component2, component3, component4);
        }

        void IAddListenerT1234<T3, T4>.OnAddT1234(Entity entity, T3 component3, T4 component4)
        {
            // Mirror of OnAddT1212 for the second pair: the entity joins only if the first pair
            // already holds it, and T1 and T2 come from that pair's row.
            if (Group<T1, T2>.TryGetIndex(entity, out int index))
            {
                var component1 = Group<T1, T2>.Components1[index];
                var component2 = Group<T1, T2>.Components2[index];

                if (Count >= Entities.Length)
                {
                    Array.Resize(ref Entities, Count * 2);
                    Array.Resize(ref Components1, Count * 2);
                    Array.Resize(ref Components2, Count * 2);
                    Array.Resize(ref Components3, Count * 2);
                    Array.Resize(ref Components4, Count * 2);
                }

                Entities[Count] = entity;
                EntityToIndex[entity] = Count;

                Components1[Count] = component1;
                Components2[Count] = component2;
                Components3[Count] = component3;
                Components4[Count] = component4;

                Count++;

                NotifyAdd(entity, component1, component2, component3, component4);
            }
        }

        // T1 component version of update
        void IUpdateListenerT11<T1>.OnUpdateT11(Entity entity, T1 component1)
        {
            // Only members are updated. An update for an entity missing from the other pair is
            // dropped here and reaches none of this group's listeners.
            if (!EntityToIndex.TryGetValue(entity, out var index)) return;
            Components1[index] = component1;
            NotifyUpdateT1(entity, component1);
        }

        void IUpdateListenerT12<T2>.OnUpdateT12(Entity entity, T2 component2)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index)) return;
            Components2[index] = component2;
            NotifyUpdateT2(entity, component2);
        }

        void IUpdateListenerT13<T3>.OnUpdateT13(Entity entity, T3 component3)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index)) return;
            Components3[index] = component3;
            NotifyUpdateT3(entity, component3);
        }

        void IUpdateListenerT14<T4>.OnUpdateT14(Entity entity, T4 component4)
        {
            if (!EntityToIndex.TryGetValue(entity, out var index)) return;
            Components4[index] = component4;
            NotifyUpdateT4(entity, component4);
        }

        void IRemoveListener.OnRemove(Entity entity)
        {
            // Swap-remove: the last row is moved into the freed slot so the live rows stay packed,
            // which means row order is not preserved.
            if (!EntityToIndex.TryGetValue(entity, out int index)) return;

            Count--;

            Entities[index] = Entities[Count];
            Components1[index] = Components1[Count];
            Components2[index] = Components2[Count];
            Components3[index] = Components3[Count];
            Components4[index] = Components4[Count];

            // The moved entity's row must be written before the removed key is deleted. When the
            // removed row is itself the last one, Entities[index] is that same entity, and the
            // opposite order would put it back in the map. Example: with rows A, B, C, removing A
            // leaves Count 2, C in row 0, and C mapped to 0.
            EntityToIndex[Entities[index]] = index;
            EntityToIndex.Remove(entity);

            // Typed removal listeners run before the parameterless ones.
            NotifyRemove(entity);
        }

        void IClearListener.OnClear()
        {
            // Resets only Count and the map. Old values stay in the arrays with their grown length
            // and are overwritten by later adds starting from row 0.
            Count = 0;

            EntityToIndex.Clear();

            NotifyClear();
        }

        // event listeners
        public static void AddOnAddListener(IOnAddListener listener)
        {
            // Listeners are appended without a duplicate check, so the same listener added twice
            // is called twice.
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

        // Add listener
        public static void AddAddListenerT1212(IAddListenerT12341234<T1, T2, T3, T4> listener)
        {
            AddListenersT12341234.Add(listener);
        }

        // Update listeners T1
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

        // Update listeners T2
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

        // Update listeners T3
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
        
        // Update listeners T4
        public static void AddUpdateListenerT41(IUpdateListenerT11<T4> listener)
        {
            UpdateListenersT41.Add(listener);
        }

        public static void AddUpdateListenerT42(IUpdateListenerT12<T4> listener)
        {
            UpdateListenersT42.Add(listener);
        }

        public static void AddUpdateListenerT43(IUpdateListenerT13<T4> listener)
        {
            UpdateListenersT43.Add(listener);
        }

        public static void AddUpdateListenerT44(IUpdateListenerT14<T4> listener)
        {
            UpdateListenersT44.Add(listener);
        }

        public static void AddRemoveListener(IRemoveListener listener)
        {
            RemoveListeners.Add(listener);
        }

        public static void AddClearListener(IClearListener listener)
        {
            ClearListeners.Add(listener);
        }

        private static void NotifyAdd(Entity entity, T1 component1, T2 component2, T3 component3, T4 component4)
        {
            // The bound is reread on every pass, so a listener added during the notification is
            // also called in the same loop.
            for (int i = 0; i < AddListenersT12341234.Count; i++)
            {
                AddListenersT12341234[i].OnAddT123123(entity, component1, component2, component3, component4);
            }

            for (int i = 0; i < OnAddListeners.Count; i++)
            {
                OnAddListeners[i].OnAdd();
            }
        }

        /// <summary>
        /// Sends the new T1 value to all four T1 lists, each through a different interface slot,
        /// and then to the parameterless update listeners.
        /// </summary>
        private static void NotifyUpdateT1(Entity entity, T1 component1)
        {
            for (int i = 0; i < UpdateListenersT11.Count; i++)
            {
                UpdateListenersT11[i].OnUpdateT11(entity, component1);
            }

            for (int i = 0; i < UpdateListenersT12.Count; i++)
            {
                UpdateListenersT12[i].OnUpdateT12(entity, component1);
            }

            for (int i = 0; i < UpdateListenersT13.Count; i++)
            {
                UpdateListenersT13[i].OnUpdateT13(entity, component1);
            }

            for (int i = 0; i < UpdateListenersT14.Count; i++)
            {
                UpdateListenersT14[i].OnUpdateT14(entity, component1);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++) OnUpdateListeners[i].OnUpdate();
        }

        private static void NotifyUpdateT2(Entity entity, T2 component2)
        {
            for (int i = 0; i < UpdateListenersT21.Count; i++)
            {
                UpdateListenersT21[i].OnUpdateT11(entity, component2);
            }

            for (int i = 0; i < UpdateListenersT22.Count; i++)
            {
                UpdateListenersT22[i].OnUpdateT12(entity, component2);
            }

            for (int i = 0; i < UpdateListenersT23.Count; i++)
            {
                UpdateListenersT23[i].OnUpdateT13(entity, component2);
            }

            for (int i = 0; i < UpdateListenersT24.Count; i++)
            {
                UpdateListenersT24[i].OnUpdateT14(entity, component2);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++) OnUpdateListeners[i].OnUpdate();
        }

        private static void NotifyUpdateT3(Entity entity, T3 component3)
        {
            for (int i = 0; i < UpdateListenersT31.Count; i++)
            {
                UpdateListenersT31[i].OnUpdateT11(entity, component3);
            }

            for (int i = 0; i < UpdateListenersT32.Count; i++)
            {
                UpdateListenersT32[i].OnUpdateT12(entity, component3);
            }

            for (int i = 0; i < UpdateListenersT33.Count; i++)
            {
                UpdateListenersT33[i].OnUpdateT13(entity, component3);
            }

            for (int i = 0; i < UpdateListenersT34.Count; i++)
            {
                UpdateListenersT34[i].OnUpdateT14(entity, component3);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++) OnUpdateListeners[i].OnUpdate();
        }
        
        private static void NotifyUpdateT4(Entity entity, T4 component4)
        {
            for (int i = 0; i < UpdateListenersT41.Count; i++)
            {
                UpdateListenersT41[i].OnUpdateT11(entity, component4);
            }

            for (int i = 0; i < UpdateListenersT42.Count; i++)
            {
                UpdateListenersT42[i].OnUpdateT12(entity, component4);
            }

            for (int i = 0; i < UpdateListenersT43.Count; i++)
            {
                UpdateListenersT43[i].OnUpdateT13(entity, component4);
            }

            for (int i = 0; i < UpdateListenersT44.Count; i++)
            {
                UpdateListenersT44[i].OnUpdateT14(entity, component4);
            }

            for (var i = 0; i < OnUpdateListeners.Count; i++) OnUpdateListeners[i].OnUpdate();
        }

        private static void NotifyRemove(Entity entity)
        {
            // Typed removal listeners receive the entity; parameterless ones are only told that
            // something was removed.
            for (int i = 0; i < RemoveListeners.Count; i++) RemoveListeners[i].OnRemove(entity);
            for (int i = 0; i < OnRemoveListeners.Count; i++) OnRemoveListeners[i].OnRemove();
        }

        private static void NotifyClear()
        {
            for (int i = 0; i < ClearListeners.Count; i++) ClearListeners[i].OnClear();
        }
    }

}
