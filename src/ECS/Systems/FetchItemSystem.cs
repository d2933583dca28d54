/*
 * Keeps a public array of every Item component in the ECS. Add, update, remove and clear events
 * for Item only set a read flag; ReadReactive then replaces Items with Component<Item>.Components,
 * logs the count and clears the flag.
 */
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;
using Plugins.Spaghetti.GalreVik.TinyECS.Systems;
using UnityEngine;
using Zenject;

namespace ECS.Systems
{
    /// <summary>
    /// Collects Items from ECS
    /// </summary>
    [UsedImplicitly]
    public class FetchItemSystem
        : EntitySystem
          , IReadReactive
          , IOnAddListener
          , IOnUpdateListener
          , IOnRemoveListener
          , IClearListener
    {
        bool triggeredRead;
        /// <summary>
        /// Starts as an empty array, so readers see no items rather than null before the first
        /// read.
        /// </summary>
        public Item[] Items = new Item[0];

        [Inject]
        public FetchItemSystem([InjectOptional] ExecutionOrder order) : base(order)
        {
            Component<Item>.AddOnAddListener(this);
            Component<Item>.AddOnRemoveListener(this);
            Component<Item>.AddOnUpdateListener(this);
            Component<Item>.AddClearListener(this);
        }

        public void ReadReactive()
        {
            // The array is taken as a whole, so readers see the component set as of the most
            // recent read, not live changes.
            Items = Component<Item>.Components;
            Debug.Log($"{Component<Item>.Count} Items");
            triggeredRead = false;
        }
        
        public bool TriggeredRead()
        {
            return triggeredRead;
        }

        public void OnAdd()
        {
            // Each listener does only this, deferring the refresh to the next ReadReactive.
            triggeredRead = true;
        }

        public void OnUpdate()
        {
            triggeredRead = true;
        }

        public void OnClear()
        {
            triggeredRead = true;
        }

        public void OnRemove()
        {
            triggeredRead = true;
        }
    }
}
