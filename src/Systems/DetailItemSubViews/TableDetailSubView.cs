/*
 * Drives the table-editing panel: seat count, layout sliders or a side dropdown, seat variant
 * chooser with hover preview, and a cutlery toggle. UpdateVisibility reads the shown table and
 * selects the controls that fit its seat arranger. The slider, dropdown and toggle handlers then
 * change every entry in previewItems and rearrange their seats and cutlery. Update watches the
 * seat chooser frame by frame so that hover triggers are attached when it opens and the preview is
 * hidden when it closes. TableSeatVariantController holds the selected seat variant that the
 * dropdown and the hover preview index into.
 */
using Controller.Items;
using Cysharp.Threading.Tasks;
using Infrastructure.IModel;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Model.Behaviour.TableUtilities;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using Plugins.UISetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Systems.DetailItemSubViews
{
    public class TableDetailSubView : DetailItemSubView
    {

        public TMP_Text SeatCountLabel;
        public TMP_InputField SeatCountInput;
        public TMP_Text SeatDistributionLabel;
        public TMP_Text SeatOffsetLabel;
        public Slider SeatDistributionSlider;
        public Slider SeatOffsetSlider;

        public TMP_Text RectangularSeatSideLabel;
        public TMP_Dropdown RectangularSeatSideDD;

        public TMP_Dropdown SeatChooserDropdown;
        public Image SeatPreview;
        public Toggle CutleryToggle;
        public TMP_Text CutleryToggleLable;

        /// <summary>
        /// Holds the chooser's expanded state from the previous frame, so Update reacts only when
        /// that state changes.
        /// </summary>
        private bool itemPrefabDropdownExpanded = false;
        /// <summary>
        /// Blocks a second "too many seats" dialog while one is open. The dialog's confirmation
        /// clears it.
        /// </summary>
        private bool seatCountToHighDialogIsOpen = false;

        private TableSeatVariantController tableSeatVariantController;
        private ItemController itemController;
        private NotificationSystem notificationSystem;
        private PlacementManager placementManager;
        private DoUndoManager doUndoManager;

        [Inject]
        private void Inject(TableSeatVariantController tableSeatVariantController, ItemController itemController, NotificationSystem notificationSystem, PlacementManager placementManager, DoUndoManager doUndoManager)
        {
            this.tableSeatVariantController = tableSeatVariantController;
            this.itemController = itemController;
            this.notificationSystem = notificationSystem;
            this.placementManager = placementManager;
            this.doUndoManager = doUndoManager;
        }

        /// <summary>
        /// On the frame the chooser opens, triggers are attached to its option toggles. On the
        /// frame it closes, the preview is hidden.
        /// </summary>
        private void Update()
        {
            if (SeatChooserDropdown.IsExpanded)
            {
                if (!itemPrefabDropdownExpanded)
                {
                    itemPrefabDropdownExpanded = true;

                    CreateOptionTrigger();
                }
            }
            else
            {
                if (itemPrefabDropdownExpanded)
                {
                    itemPrefabDropdownExpanded = false;

                    OnPointerExitDelegate(null);
                }
            }
        }

        private void CreateOptionTrigger()
        {
            var toggles = SeatChooserDropdown.GetComponentsInChildren<Toggle>();
            // The toggle at position 0 gets no trigger. The toggle at position i maps to element i
            // of GetAllSeats in OnPointerEnterDelegate.
            for (var i = 1; i < toggles.Length; i++)
            {
                var toggle = toggles[i];
                // The copy is needed because the lambdas would otherwise all share the loop
                // variable and see its final value.
                var itemIndex = i;
                var trigger = toggle.gameObject.AddComponent<EventTrigger>();

                // Enter
                var pointerEnter = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerEnter
                };
                pointerEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data, itemIndex); });
                trigger.triggers.Add(pointerEnter);

                // Exit
                var pointerExit = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerExit
                };
                pointerExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
                trigger.triggers.Add(pointerExit);

                var scroll = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.Scroll
                };
                scroll.callback.AddListener((data) => { OnScrollDelegate((PointerEventData)data); });
                trigger.triggers.Add(scroll);
            }
        }

        private async void OnPointerEnterDelegate(PointerEventData arg0, int index)
        {
            if (!SeatChooserDropdown.IsExpanded) // manchmal wird nach dem schließen des dropdowns der delegate trotzdem ausgelöst
            {
                return;
            }

            // ElementAt uses the toggle position captured in CreateOptionTrigger as the variant
            // index.
            var seatVariant = tableSeatVariantController.GetAllSeats().ElementAt(index);

            if (seatVariant != null)
            {
                // Loading the prefab may take time, so the dropdown can close meanwhile. The flag
                // is checked again below so that no preview is shown after closing.
                var seat = await itemController.GetPrefab(seatVariant.GetUniqueId());

                var preview = seat.GetPreviewImage();
                if (preview && itemPrefabDropdownExpanded)
                {
                    SeatPreview.transform.parent.gameObject.SetActive(true);
                    SeatPreview.sprite = preview;
                }
            }
        }

        private void OnPointerExitDelegate(PointerEventData arg0)
        {
            SeatPreview.transform.parent.gameObject.SetActive(false);
        }

        private void OnScrollDelegate(PointerEventData args0)
        {
            var variants = tableSeatVariantController.GetAllSeats().Count;
            // The wheel delta is scaled by the variant count. With 10 variants, a scroll of 1
            // moves the list's normalized position by 0.1.
            SeatChooserDropdown.GetComponentInChildren<ScrollRect>().normalizedPosition += args0.scrollDelta / variants;
        }

        public override bool CheckVisibility<T>(Item _item)
        {
            // The generic type is ignored. Any item with a Table shows this view.
            return _item.GetComponent<Table>();
        }

        public override void Bind()
        {
            SeatDistributionSlider.onValueChanged.AsObservable().Subscribe(UpdateSeatDistribution);
            SeatOffsetSlider.onValueChanged.AsObservable().Subscribe(UpdateSeatOffset);
            RectangularSeatSideDD.onValueChanged.AsObservable().Subscribe(UpdateSeatSide);

            Bind(SeatChooserDropdown).To(SetSelectedSeatByIndex);

            Bind<IList<IAddressableItemPrefab>>(tableSeatVariantController.OnAvailableVariantsChanged()).To(OnAvailableSeatVariantsChanged);
            // The chooser is filled once now, with the variants of the currently selected seat,
            // because the subscription above reports only later changes.
            OnAvailableSeatVariantsChanged(tableSeatVariantController.GetVariants(tableSeatVariantController.GetSelectedSeat().GetUniqueId()));

            Bind<IAddressableItemPrefab>(tableSeatVariantController.OnSelectedSeatChanged()).To(async seatItem => await OnSelectedSeatChanged(seatItem));

            // This subscription is tied to the component's lifetime through AddTo(this).
            CutleryToggle.OnValueChangedAsObservable().Subscribe(value =>
            {
                if (item)
                {
                    // The cutlery switch covers all preview items. The undo state is pushed after
                    // the refresh.
                    placementManager.SwitchCutlery(value, previewItems);
                    UpdateVisibility(item, previewItems);
                    doUndoManager.Push();

                    // Puts back the value the user chose, because UpdateVisibility resets the
                    // toggle from whether a Cutlery component exists.
                    CutleryToggle.SetIsOnWithoutNotify(value);
                }
            }).AddTo(this);
        }


        /// <summary>
        /// The argument is not used. The selected seat is read from the controller, and its loaded
        /// prefab gets a TableSeat component if it has none.
        /// </summary>
        private async UniTask OnSelectedSeatChanged(IAddressableItemPrefab iSeatItem)
        {
            var selectedSeat = tableSeatVariantController.GetSelectedSeat();

            var seat = await itemController.GetPrefab(selectedSeat.GetUniqueId());
            var seatObject = seat.GetGameObject();
            if (seatObject.GetComponent<TableSeat>() == null)
            {
                seatObject.AddComponent<TableSeat>();
            }
        }

        /// <summary>
        /// A rectangular table shows the side dropdown, and any other shape shows the distribution
        /// and offset sliders. With visible=true and rectangular=false, the count, both sliders and
        /// their labels are shown and the side controls are hidden.
        /// </summary>
        private void SetSeatCountVisibility(bool visible, bool rectangular)
        {
            SeatCountLabel.gameObject.SetActive(visible);
            SeatCountInput.gameObject.SetActive(visible);
            SeatDistributionLabel.gameObject.SetActive(visible && !rectangular);
            SeatOffsetLabel.gameObject.SetActive(visible && !rectangular);
            SeatDistributionSlider.gameObject.SetActive(visible && !rectangular);
            SeatOffsetSlider.gameObject.SetActive(visible && !rectangular);
            RectangularSeatSideLabel.gameObject.SetActive(visible && rectangular);
            RectangularSeatSideDD.gameObject.SetActive(visible && rectangular);
        }

        private void OnAvailableSeatVariantsChanged(IList<IAddressableItemPrefab> variants)
        {
            // An empty list throws instead of leaving the chooser without options.
            if (variants.Count == 0)
            {
                throw new InvalidOperationException("Expected at least one variant (the seat itself)");
            }

            SeatChooserDropdown.options = variants.Select(s => new TMP_Dropdown.OptionData
            {
                text = s.GetItemDisplayName()
            }).ToList();
            // The chooser's selection is set to the selected seat's position in the new list.
            var index = variants.IndexOf(tableSeatVariantController.GetSelectedSeat());
            SeatChooserDropdown.Set(index);
            SeatChooserDropdown.RefreshShownValue();
        }

        private async void SetSelectedSeatByIndex(int index)
        {
            // The dropdown index is looked up in GetAllSeats, which assumes the option order
            // matches that list.
            tableSeatVariantController.SetSelectedSeat(tableSeatVariantController.GetAllSeats()[index]);
            var seat = tableSeatVariantController.GetSelectedSeat();
            var loadedItem = await itemController.GetPrefab(seat.GetUniqueId());
            var gameObject = loadedItem.GetGameObject();

            // The selected seats are swapped for the chosen variant first. Then every preview that
            // has a seat spawner lays out its seats again.
            placementManager.ReplaceSelectedSeatsWithVariant(gameObject.GetComponent<TableSeat>());

            foreach (var preview in previewItems)
            {
                var seatSpawner = preview.GetComponent<SpawnTableSeats>();
                if (seatSpawner)
                {
                    seatSpawner.RearrangeSeats();
                }
            }
        }

        private void UpdateSeatDistribution(float f)
        {
            foreach (var preview in previewItems)
            {
                var table = preview.GetComponent<Table>();

                if (preview.GetComponent<SpawnSeatsCircular>() is SpawnSeatsCircular spawner)
                {
                    // Distribution can't fall below seats divided by capacity: with 6 seats and
                    // MaxCount 12, a slider value of 0.3 becomes 0.5. The float cast avoids
                    // integer division.
                    spawner.Distribution = Mathf.Max(f, ((float)table.Seats.Count / spawner.MaxCount()));
                    spawner.RearrangeSeats();
                }
                else if (preview.GetComponent<SpawnSeatsElliptical>() is SpawnSeatsElliptical spawner1)
                {
                    spawner1.Distribution = Mathf.Max(f, ((float)table.Seats.Count / spawner1.MaxCount()));
                    spawner1.RearrangeSeats();
                }

                //move the cutlery when the distribution changes
                if (preview.GetComponent<SpawnCutlery>() is SpawnCutlery cutlery)
                {
                    // The cutlery follows the new seat positions.
                    cutlery.RearrangeCutlery();
                }
            }
        }

        private void UpdateSeatOffset(float f)
        {
            foreach (var preview in previewItems)
            {
                if (preview.GetComponent<SpawnSeatsCircular>() is SpawnSeatsCircular spawner)
                {
                    // The value is used as the slider provides it. UpdateVisibility sets the
                    // slider range to 0 through 2π.
                    spawner.Offset = f;
                    spawner.RearrangeSeats();
                }
                else if (preview.GetComponent<SpawnSeatsElliptical>() is SpawnSeatsElliptical spawner1)
                {
                    spawner1.Offset = f;
                    spawner1.RearrangeSeats();
                }

                //move the cutlery, when the offset changes
                if (preview.GetComponent<SpawnCutlery>() is SpawnCutlery cutlery)
                {
                    cutlery.RearrangeCutlery();
                }
            }
        }

        private void UpdateSeatSide(int index)
        {
            foreach (var preview in previewItems)
            {
                if (preview.GetComponent<SpawnSeatsRectangular>() is SpawnSeatsRectangular spawner)
                {
                    // The dropdown index is cast straight to the Side enum. CheckSide decides
                    // whether the seat count fits on that side.
                    var side = (SpawnSeatsRectangular.Side)index;
                    if (spawner.CheckSide(side))
                    {
                        spawner.side = (SpawnSeatsRectangular.Side)index;
                        spawner.RearrangeSeats();
                    }
                    else if (!seatCountToHighDialogIsOpen)
                    {
                        notificationSystem.CreateDialog(new ConfirmationDialogInfo
                        {
                            Title = "Fehler in Anzahl",
                            Message = "Die gewünschte Anzahl an Stühlen ist zu hoch für diese Seite.",
                            ConfirmationAction = () =>
                            {
                                seatCountToHighDialogIsOpen = false;
                            }
                        });
                        // Assigning value, rather than SetValueWithoutNotify, raises
                        // onValueChanged and runs this method again with index 0.
                        RectangularSeatSideDD.value = 0;
                        seatCountToHighDialogIsOpen = true;
                    }
                }
            }
        }

        public override void UpdateVisibility(Item _item, List<Item> _previewItems)
        {
            base.UpdateVisibility(_item, _previewItems);

            // The table is searched in children, and the panel is set up only when one is found.
            var table = item.GetComponentInChildren<Table>();
            var rectangular = false;
            if (table != null) //aktiviert oder deaktiviert die UI-Elemente für eine Tischcreation
            {
                SeatCountInput.text = table.Seats.Count.ToString();

                TableSeat firstSeat = null;
                if (table.Seats.Count > 0)
                {
                    firstSeat = table.Seats.First();
                }

                var seatArranger = table.GetComponent<SpawnTableSeats>();
                // The layout controls depend on the arranger type: rectangular arrangers use the
                // side dropdown, and every other arranger uses the sliders.
                rectangular = seatArranger is SpawnSeatsRectangular;
                if (rectangular)
                {
                    RectangularSeatSideDD.SetValueWithoutNotify((int)(seatArranger as SpawnSeatsRectangular).side);
                }
                else
                {
                    // The maximum is set before the value, so that an offset above the slider's
                    // previous range is not clamped.
                    SeatOffsetSlider.maxValue = 2f * Mathf.PI;
                    SeatDistributionSlider.SetValueWithoutNotify(seatArranger.Distribution);
                    SeatOffsetSlider.SetValueWithoutNotify(seatArranger.Offset);
                }

                // Inside this branch the table exists, so this is true and the seat controls are
                // shown even for a table with zero seats.
                var hasSeats = table != null;

                if (hasSeats && firstSeat != null)
                {
                    var seatId = firstSeat.GetComponent<Item>().ID;
                    // The first seat's Item ID selects the matching variant, so the chooser
                    // reflects the seats on this table.
                    tableSeatVariantController.SetSelectedSeat(seatId);
                }

                SetSeatCountVisibility(hasSeats, rectangular);

                var cutlery = item.GetComponentInChildren<SpawnCutlery>() != null;
                // The Cutlery component becomes the toggle state through Unity's object-to-bool
                // conversion: on if any cutlery exists under the item.
                var activeCutlery = item.GetComponentInChildren<Cutlery>();
                SetCutleryVisibility(cutlery, activeCutlery);
            }
        }

        private void SetCutleryVisibility(bool visible, bool active)
        {
            CutleryToggle.gameObject.SetActive(visible);
            CutleryToggleLable.gameObject.SetActive(visible);
            // SetIsOnWithoutNotify keeps this refresh from starting the cutlery switch and undo
            // push in Bind.
            CutleryToggle.SetIsOnWithoutNotify(active);
        }
    }
}
