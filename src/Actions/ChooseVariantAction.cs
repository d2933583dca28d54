/*
 * Tracks which variant of an item is currently selected and publishes each change. Every query
 * goes through one ItemQuery built from the injected PrefabDatabase. ChangeChoice and Choose
 * refetch the variant list, store the new selection and then push it to OnVariantSelectionChanged
 * subscribers. IndexOf, NumberOfVariants and ListVariantsFor only read and never change the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.Galmeno.Application.Model.Behaviour;
using ModestTree;
using PrefabDB.Datasets;
using Zenject;
using UniRx;
using UnityEngine;

namespace Actions
{
    public class ChooseVariantAction
    {
        private Item currentlySelected;
        private readonly PrefabDB.PrefabDatabase.ItemQuery query;
        private IReadOnlyList<ItemDataset> variants = new List<ItemDataset>();
        /// <summary>
        /// Only the observable view of this subject is exposed, so outside code can listen to
        /// selections but cannot push them.
        /// </summary>
        readonly Subject<Item> itemChangedSubject = new Subject<Item>();
        public IObservable<Item> OnVariantSelectionChanged => itemChangedSubject.AsObservable();

        [Inject]
        public ChooseVariantAction(PrefabDB.PrefabDatabase database)
        {
            query = new PrefabDB.PrefabDatabase.ItemQuery(database);
        }

        public void ChangeChoice(Item item)
        {
            variants = query.FetchVariants(item);
            currentlySelected = item;
            itemChangedSubject.OnNext(currentlySelected);
        }

        /// <summary>
        /// Replaces the selection with the Key of the variant at index in the freshly fetched list,
        /// so index 2 selects the third variant's Key, and then notifies subscribers.
        /// </summary>
        public void Choose(Item item, int index)
        {
            variants = query.FetchVariants(item);
            currentlySelected = variants[index].Key;
            itemChangedSubject.OnNext(currentlySelected);
        }

        /// <summary>
        /// Searches a newly fetched list rather than the cached field and matches on ID, so it
        /// returns -1 when item is not among its own variants.
        /// </summary>
        public int IndexOf(Item item)
        {
            IReadOnlyList<ItemDataset> variants = ListVariantsFor(item);

            for(int i = 0; i < variants.Count; i++)
            {
                if (variants[i].Key.ID == item.ID)
                {
                    return i;
                }
            }
            return -1;
        }

        public int NumberOfVariants(Item item)
        {
            IReadOnlyList<ItemDataset> variants = query.FetchVariants(item);

            UnityEngine.Debug.Log("HAT SO VIELE VARIANTS: " + variants.Count);

            if (!variants.IsEmpty())
            {
                return variants.Count;
            }

            return 0;
        }

        public IReadOnlyList<ItemDataset> ListVariantsFor(Item item)
        {
            return query.FetchVariants(item);
        }

        #region logging
        [System.Diagnostics.Conditional("DEBUG_CHOOSEVARIANTACTION")]
        private static void Log(string msg) { }
        #endregion
    }
}
