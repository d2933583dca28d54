/*
 * Tracks a selected seat among the item prefabs whose variant group has the Tables subcategory,
 * and announces changes through UniRx subjects. The constructor selects the first such prefab and
 * then publishes the variant list. Subjects do not replay, so subscribers added later miss these
 * initial values. GetTableSeats separately finds TableSeat components in the scene on the
 * mini-model preview layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.IModel;
using Infrastructure.Enums.Categories;
using UniRx;
using Zenject;
using Items;

namespace Controller.Items
{

    public class TableSeatVariantController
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
        public TableSeatVariantController(IItemRepository itemRepository)
        {
            this.itemRepository = itemRepository; 
            // This must run before UpdateAvailableVariants, which throws on a null selection. If
            // the repository has no Tables prefab, construction fails with
            // InvalidOperationException.
            SetSelectedSeat(GetAllSeats().FirstOrDefault()); 
            UpdateAvailableVariants();
        }

        public IAddressableItemPrefab GetSelectedSeat()
        {
            if (selectSeat == null)
            {
                // This lazily falls back to the first Tables prefab, which also emits on the
                // selected-seat stream.
                SetSelectedSeat(GetAllTableSeats().FirstOrDefault());
            }
            
            return selectSeat; 
        }

        public IObservable<IAddressableItemPrefab> OnSelectedSeatChanged()
        {
           return selectedSeatChangedSubject.AsObservable(); 
        }

        public IObservable<IList<IAddressableItemPrefab>> OnAvailableVariantsChanged()
        {
            return variantsChangedSubject.AsObservable(); 
        }

        /// <summary>
        /// The seat is looked up by unique id among all Tables prefabs. An unknown id selects null
        /// and publishes null.
        /// </summary>
        public void SetSelectedSeat(int uniqueId)
        {
            SetSelectedSeat(GetAllSeats().FirstOrDefault(s => s.GetUniqueId() == uniqueId)); 
        }

        /// <summary>
        /// It publishes on every call, even when the seat is the same or null.
        /// </summary>
        public void SetSelectedSeat(IAddressableItemPrefab seat)
        {
            selectSeat = seat; 
            selectedSeatChangedSubject.OnNext(selectSeat);
        }

        /// <summary>
        /// It runs only from the constructor, so the variant list is not recomputed when the
        /// selection changes.
        /// </summary>
        private void UpdateAvailableVariants()
        {
            if (selectSeat == null)
            {
                throw new System.InvalidOperationException("There should always be a default seat selected");
            }
            availableVariants = GetVariants(selectSeat.GetUniqueId());
            variantsChangedSubject.OnNext(availableVariants); 
        }
        
        public List<IAddressableItemPrefab> GetAllSeats() => itemRepository.GetAllItemPrefabs().Where(i => i.GetVariantGroup().GetSubcategory() == Subcategory.Tables).ToList();
        public List<IAddressableItemPrefab> GetAllTableSeats() => itemRepository.GetAllItemPrefabs().Where(i => i.GetVariantGroup().GetSubcategory() == Subcategory.Tables).ToList();
        /// <summary>
        /// The id is ignored, so the variants are always every Tables prefab.
        /// </summary>
        public IList<IAddressableItemPrefab> GetVariants(int id) => GetAllSeats();

        /// <summary>
        /// The seats of the model copy in the item preview (InstantiateModelCopy puts it on the preview layer), after a frame.
        /// </summary>
        public async Cysharp.Threading.Tasks.UniTask<Model.Behaviour.TableSeat[]> GetTableSeats()
        {
            await Cysharp.Threading.Tasks.UniTask.Yield();
            // Passing true includes inactive objects. The layer filter then keeps only the seats
            // of the preview copy.
            return UnityEngine.Object.FindObjectsOfType<Model.Behaviour.TableSeat>(true)
                .Where(s => s.gameObject.layer == (int)Infrastructure.Layers.Layer.MiniModelPreview).ToArray();
        }
    }
}
