/*
 * Holds one selected addressable prefab and announces each new selection through a UniRx subject.
 * Nothing is chosen at construction, so GetSelectedSeat returns null until SetSelectedSeat is
 * called. The subject does not replay, so only subscribers present at the time of a call receive
 * that value.
 */
using System;
using System.Collections.Generic;
using Infrastructure.IModel;
using Infrastructure.Enums.Categories;
using UniRx;
using Zenject;
using Items;

namespace Controller.Items
{
    public class VariantController
    {
        //CleanArchitecture
        private readonly IItemRepository itemRepository;
        
        //States for client manipulation 
        private IAddressableItemPrefab selectSeat;
        
        //Observables for notifying UI
        private readonly Subject<IList<IAddressableItemPrefab>> variantsChangedSubject = new();
        private readonly Subject<IAddressableItemPrefab> selectedSeatChangedSubject = new(); 

        private IList<IAddressableItemPrefab> availableVariants = new List<IAddressableItemPrefab>();

        [Inject]
        public VariantController(IItemRepository itemRepository)
        {
            this.itemRepository = itemRepository; 
        }

        /// <summary>
        /// It returns null until a seat has been set, with no fallback to a default.
        /// </summary>
        public IAddressableItemPrefab GetSelectedSeat()
        {
            return selectSeat; 
        }

        public IObservable<IAddressableItemPrefab> OnSelectedSeatChanged()
        {
           return selectedSeatChangedSubject.AsObservable(); 
        }

        public IObservable<IList<IAddressableItemPrefab>> OnAvailableVariantsChanged()
        {
            // AsObservable hides the subject, so callers can subscribe but cannot push values.
            return variantsChangedSubject.AsObservable(); 
        }

        public void SetSelectedSeat(IAddressableItemPrefab seat)
        {
            selectSeat = seat; 
            // It emits on every call, including null or an unchanged seat.
            selectedSeatChangedSubject.OnNext(selectSeat);
        }
        
    }
}
