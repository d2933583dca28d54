/*
 * Keeps an observable count of the entities that hold both a Countable tag and a TableSeat. Group
 * add, remove and clear events only raise a read flag. ReadReactive then compares the group's size
 * with the cached count and raises a write flag only when it changed, and WriteReactive pushes the
 * cached count into a ReactiveProperty that subscribers observe.
 */
using System;
using ECS.Tags;
using JetBrains.Annotations;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;
using Plugins.Spaghetti.GalreVik.TinyECS.Systems;
using UniRx;
using Zenject;

namespace ECS.Systems
{
    [UsedImplicitly]
    public class CountTableSeatSystem
        : EntitySystem
          , IReadReactive
          , IWriteReactive
          , IAddListener<Countable, TableSeat>
          , IRemoveListener
          , IClearListener
    {
        bool triggeredRead;
        bool triggeredWrite;
        /// <summary>
        /// Starts at 0, so subscribers see zero until the first write.
        /// </summary>
        readonly ReactiveProperty<int> tableSeatCount = new ReactiveProperty<int>(0);
        int count;

        public IObservable<int> TableSeatCountChanged()
        {
            return tableSeatCount.AsObservable();
        }

        [Inject]
        public CountTableSeatSystem([InjectOptional] ExecutionOrder order) : base(order)
        {
            Group<Countable, TableSeat>.AddAddListener(this);
            Group<Countable, TableSeat>.AddRemoveListener(this);
            Group<Countable, TableSeat>.AddClearListener(this);
        }

        void IReadReactive.ReadReactive()
        {
            // Example: cached count 3, one seat added, group count 4; count becomes 4 and a write
            // is requested. A remove followed by an add in the same frame leaves the count equal,
            // and no write is requested.
            if (Group<Countable, TableSeat>.Count != count)
            {
                count = Group<Countable, TableSeat>.Count;
                triggeredWrite = true;
            }
            triggeredRead = false;
        }

        void IWriteReactive.WriteReactive()
        {
            // Subscribers get the value through TableSeatCountChanged, which exposes this property
            // only as an IObservable.
            tableSeatCount.Value = count;
            triggeredWrite = false;
        }

        void IAddListener<Countable,TableSeat>.OnAdd(Entity entity, Countable component1, TableSeat component2)
        {
            triggeredRead = true;
        }

        void IRemoveListener.OnRemove(Entity entity)
        {
            triggeredRead = true;
        }

        void IClearListener.OnClear()
        {
            triggeredRead = true;
        }

        bool IReadReactive.TriggeredRead()
        {
            return triggeredRead;
        }

        bool IWriteReactive.TriggeredWrite()
        {
            return triggeredWrite;
        }
    }
}
