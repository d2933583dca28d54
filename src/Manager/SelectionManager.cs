/*
 * Tracks which items are selected by their instance IDs, highlights them with an injected material
 * and announces changes through UniRx subjects. Selection is refused for items carrying a
 * NonInteractable component and while the clipboard is in paste mode. Deselection restores the
 * item's material, refreshes a child Colorable and signals when the set has become empty.
 * Initialize must run so that IDs of deregistered items leave the set.
 */
using Debug = UnityEngine.Debug;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Main.Galmeno.Application.Model.Behaviour;
using Manager.Clipboard;
using Model.Behaviour.Colorables;
using UnityEngine;
using UniRx;
using Unit = UniRx.Unit;

namespace Manager
{
    public class SelectionManager : Zenject.IInitializable, IDisposable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        [Zenject.Inject] private InstanceManager instanceManager = null!;
        [Zenject.Inject] private ClipboardManager clipboardManager = null!;
        [Zenject.Inject(Id = "IsSelectedMaterial")]
        private Material isSelectedMaterial = null!;

        /// <summary>
        /// Holds instance IDs rather than items, so turning an entry back into an item goes through
        /// the instance manager's indexer.
        /// </summary>
        public HashSet<int> selected { get; private set; } = new HashSet<int>();

        private readonly Subject<Item> selectedSubject = new Subject<Item>();
        private readonly Subject<Item> deselectedSubject = new Subject<Item>();
        private readonly Subject<Item> deselectedAll = new Subject<Item>();
        public IObservable<Item> ItemSelected() { return selectedSubject.AsObservable(); }
        public IObservable<Item> ItemDeselected() { return deselectedSubject.AsObservable(); }

        public IObservable<Item> OnDeselectionAll => deselectedAll.AsObservable();

        private readonly Subject<Unit> selectionEmptySubject = new Subject<Unit>();
        public IObservable<Unit> OnSelectionEmptied => selectionEmptySubject.AsObservable();


        public void Initialize()
        {
            // Removes the ID directly instead of calling Deselect, so no material reset or events
            // happen for a deregistered item.
            instanceManager.ItemDeregisteredByInstanceID()
                .Subscribe(instanceID => { selected.Remove(instanceID); })
                .AddTo(compositeDisposable);
        }

        public IEnumerable<Item> SelectedItems()
        {
            // Lazy: each enumeration looks the IDs up again, and IDs whose lookup yields null are
            // skipped.
            return selected.Select(id => instanceManager[id]).Where(i => i != null);
        }

        public bool IsSelected(Item item)
        {
            return selected.Contains(item.InstanceID);
        }

        public int Count => selected.Count;

        /// <summary>
        /// Calls are removed at compile time unless DEBUG_SELECTIONMANAGER is defined.
        /// </summary>
        [Conditional("DEBUG_SELECTIONMANAGER")]
        private static void Log(string msg) { }

        public void Select(Item item, bool callEvent = true)
        {
            if (item.GetComponent<Model.Behaviour.NonInteractable>() != null)
            {
                return;
            }

            if (clipboardManager.IsInPasteMode())
            {
                return;
            }

            // Adding an ID already present leaves the set unchanged but still reapplies the
            // material and raises the event.
            selected.Add(item.InstanceID);
            item.SetMaterial(isSelectedMaterial);

            // Passing false changes the set and highlight while subscribers of ItemSelected are
            // not notified.
            if (callEvent)
            {
                selectedSubject.OnNext(item);
            }
        }

        public void Deselect(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Called Deselect on destroyed item, this can leave an item in the list of selected items!");
                return;
            }

            // skip this if we don't have this item selected. Unity mostly uses the C# null comparison instead of the pure reference, not sure of the reasoning behind this choice.
            if (item != null && selected.Contains(item.InstanceID))
            {
                selected.Remove(item.InstanceID);
                item.ResetMaterial();

                // Called after ResetMaterial, so whatever UpdateColorables applies lands on the
                // restored material rather than being overwritten by it.
                var colorableComponent = item.GetComponentInChildren<Colorable>();
                if (colorableComponent != null)
                {
                    colorableComponent.UpdateColorables();
                }

                deselectedSubject.OnNext(item);
            }

            // Checked even when the item was not in the set, so deselecting an unselected item
            // while the selection is empty still fires OnSelectionEmptied.
            if (selected.Count == 0)
            {
                selectionEmptySubject.OnNext(UniRx.Unit.Default);
            }
        }

        public void DeselectAllExcept(Item item)
        {
            // Iterates a copy because Deselect removes IDs from the set during the loop.
            foreach (var id in selected.ToArray())
            {
                if (id != item.InstanceID) Deselect(instanceManager[id]);
            }
        }

        public void DeselectAll()
        {
            foreach (var id in selected.ToArray())
            {
                // IDs whose item lookup returns null are not passed to Deselect and stay in the
                // set.
                if (instanceManager[id] != null) Deselect(instanceManager[id]);
            }

            // Fires once after the loop with a null payload, regardless of how many items were
            // deselected.
            deselectedAll.OnNext(null);
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
