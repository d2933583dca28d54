/*
 * Keeps a public array of every Table component in the ECS. Add, update, remove and clear events
 * for Table only raise a read flag; ReadReactive then replaces Tables with
 * Component<Table>.Components, logs how many there are and clears the flag.
 */
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;
using Plugins.Spaghetti.GalreVik.TinyECS.Systems;
using UnityEngine;
using Zenject;

namespace ECS.Systems
{
    /// <summary>
    /// Collects Tables from ECS
    /// </summary>
    [UsedImplicitly]
    public class FetchTableSystem
        : EntitySystem
          , IReadReactive
          , IOnAddListener
          , IOnUpdateListener
          , IOnRemoveListener
          , IClearListener
    {
        bool triggeredRead;
        /// <summary>
        /// Empty until the first read, so readers never get null.
        /// </summary>
        public Table[] Tables = new Table[0];

        [Inject]
        public FetchTableSystem([InjectOptional] ExecutionOrder order) : base(order)
        {
            Component<Table>.AddOnAddListener(this);
            Component<Table>.AddOnRemoveListener(this);
            Component<Table>.AddOnUpdateListener(this);
            Component<Table>.AddClearListener(this);
        }

        public void ReadReactive()
        {
            // The whole array is swapped at once, so Tables reflects the component set as of the
            // last read.
            Tables = Component<Table>.Components;
            Debug.Log($"{Component<Table>.Count} Tables");
            triggeredRead = false;
        }

        public bool TriggeredRead()
        {
            return triggeredRead;
        }

        public void OnAdd()
        {
            // Every listener only raises the flag; the array is refreshed later, in ReadReactive.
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
