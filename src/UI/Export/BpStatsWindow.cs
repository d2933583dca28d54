/*
 * Shows counts for the item that is selected or picked from the category: how many instances are
 * placed against the BP interface's maximum, booked and stock counts, and how many selected items
 * are tables or table seats. Selection, registration, deregistration and prefab-choice events all
 * end in Refresh. Refresh hides the window when nothing is selected or chosen; otherwise it sets
 * the single/multi icon and rewrites the counts. Colorize tints the placed, max and booked labels
 * from the injected BpColors, and the placement-limit toggle writes straight back to the BP
 * interface. Without a BP interface the window still opens, but the count labels are not
 * rewritten.
 */
using Model.Behaviour;
using System;
using System.Linq;
using Controller.Items;
using ECS.Systems;
using Manager;
using Main.Galmeno.Application.Model.Behaviour;
using Welnotia;
using Infrastructure.IModel;
using Infrastructure.ReactiveBindings;
using Infrastructure.ReactiveBindings.UI;
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.BpConnect.Config;
using PrefabDB;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace UI.Export
{
    public class BpStatsWindow : Presenter, IInitializable
    {
        [Tooltip("Drag the 'max'-count Label here")]
        public TextMeshProUGUI MaxCountTextField;
        [Tooltip("Drag the 'placed'-count Label here")] [FormerlySerializedAs("MaxCountTextField")]
        public TextMeshProUGUI PlacedCountTextField;
        [Tooltip("Drag the 'booked'-count Label here")]
        public TextMeshProUGUI BookedCountTextField;
        [Tooltip("Drag the 'Table'-count Label here")]
        public TextMeshProUGUI TableCountTextField;
        [Tooltip("Drag the 'Seat'-count Label here")]
        public TextMeshProUGUI SeatCountTextField;
        [Tooltip("Drag the 'Single'-Mode Sprite here")]
        public Sprite SingleSelectionIcon;
        [Tooltip("Drag the 'Multi'-Mode Sprite here")]
        public Sprite MultiSelectionIcon;
        [Tooltip("Drag the 'Single'-Mode Image here")] [FormerlySerializedAs("BookedCountTextField")]
        public Image SelectionTypeIcon;
        [Tooltip("Drag the 'Limit Placement'-Toggle here")]
        public Toggle BpPlacementLimiter;
        
        public enum CountMode
        {
            Single,
            Multi
        }
        /// <summary>
        /// Multi when more than one item is selected, otherwise Single. Set only by UpdateCountMode
        /// and read by Colorize and GetArticleCount.
        /// </summary>
        public CountMode CurrentCountMode { get; private set; } = CountMode.Single;
        private BpColors bpColorSettings;
        private SelectionManager selectionManager;
        /// <summary>
        /// This is an optional binding, so it is null when no BP interface is registered. Every use
        /// of it is guarded.
        /// </summary>
        [CanBeNull] private BpInterface bpInterface;
        [Obsolete("Replaced with CategorySelectionController categorySelectionController", true)]
        private PrefabDatabase prefabDatabase;
        private CategorySelectionController categorySelectionController;   
        private InstanceManager instanceManager;
        private CountTableSeatSystem countTableSeatSystem;

        /// <summary>
        /// Zenject runs method injection before IInitializable.Initialize, so all subscriptions
        /// exist before the window first hides itself.
        /// </summary>
        [Inject, UsedImplicitly]
        private void Inject(BpColors bpColors, SelectionManager selectionMgr, [InjectOptional] BpInterface bpInt,
            CategorySelectionController categorySelectionCtrl, InstanceManager instanceMgr, CountTableSeatSystem countTableSeatSys)
        {
            bpColorSettings = bpColors;
            selectionManager = selectionMgr;
            bpInterface = bpInt;
            instanceManager = instanceMgr;
            categorySelectionController = categorySelectionCtrl;
            countTableSeatSystem = countTableSeatSys;
            Bind();
        }
        /// <summary>
        /// Starts hidden. The max label shows only when a BP interface exists and reports that the
        /// user has BP, though UpdateCounts shows it whenever the interface exists.
        /// </summary>
        public void Initialize()
        {
            gameObject.SetActive(false);
            MaxCountTextField.gameObject.SetActive(bpInterface != null && bpInterface.UserHasBP);
        }
        
        private void Bind()
        {
            Bind(countTableSeatSystem.TableSeatCountChanged()).To(UpdateTableStats);
            Bind(selectionManager.ItemSelected()).To(OnSelectedItemChanged);
            Bind(selectionManager.ItemDeselected()).To(OnItemDeselected);
            Bind(instanceManager.ItemRegistered()).To(OnItemRegistered);
            // Deregistration delivers an instance ID, which is passed to Refresh directly.
            Bind(instanceManager.ItemDeregisteredByInstanceID()).To(Refresh);
            Bind(categorySelectionController.SelectedItemPrefabChanged()).To(OnSelectedItemPrefabChanged);
            Bind(BpPlacementLimiter).To(OnBpLimitToggleChanged);
        }

        private void OnBpLimitToggleChanged(bool limit)
        {
            if (bpInterface != null)
                bpInterface.BpShouldLimitPlacement = limit;
            else
                Debug.LogError("Do not update BpStatsWindow because bpInterface is not available");
        }

        private void OnSelectedItemPrefabChanged(IAddressableItemPrefab itemPrefab)
        {
            // Clearing the prefab choice hides the window even if items are still selected.
            // Otherwise the refresh uses the prefab's unique id.
            if (itemPrefab == null)
                gameObject.SetActive(false);
            else
                Refresh(itemPrefab.GetUniqueId());
        }
        
        /// <summary>
        /// All three item handlers log and skip a null item; otherwise they refresh by the item's
        /// ID.
        /// </summary>
        private void OnItemRegistered(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Item was destroyed or deselected");
                return;
            }
            Refresh(item.ID);
        }
        
        private void OnItemDeselected(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Item was destroyed or deselected");
                return;
            }
            Refresh(item.ID);
        }

        private void OnSelectedItemChanged(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Item was destroyed or deselected");
                return;
            }
            Refresh(item.ID);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public void Refresh(int id)
        {
            // Unity's overloaded null comparison makes this true once the component is destroyed,
            // so events that arrive after teardown are ignored.
            if (this == null || gameObject == null) return;
            // There is nothing to show when no prefab is chosen and no item is selected.
            if (categorySelectionController.ItemPrefab == null
                && selectionManager.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            } 
            
            if(!gameObject.activeSelf) gameObject.SetActive(true);
            UpdateCountMode();
            UpdateCounts(id);
        }

        private void UpdateCountMode()
        {
            // Example: two selected items give Multi; one item or none gives Single.
            CurrentCountMode = selectionManager.SelectedItems().Count() > 1 ? CountMode.Multi : CountMode.Single;
            switch (CurrentCountMode)
            {
                case CountMode.Single:
                    SelectionTypeIcon.sprite = SingleSelectionIcon;
                    break;
                case CountMode.Multi:
                    SelectionTypeIcon.sprite = MultiSelectionIcon;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UpdateCounts(int id)
        {
            // With no BP interface there is no max, booked or stock data. The labels keep their
            // previous text, and the table stats are not refreshed from here.
            if (bpInterface == null)
            {
                Debug.Log("Do not update counts because bpInterface is not available");
                return;
            }
            
            MaxCountTextField.gameObject.SetActive(true);
            
            var max = bpInterface.GetArticleCountMax(id);
            // A negative max means unknown and is shown as "?". For example, -1 gives "?" and 12
            // gives "12".
            MaxCountTextField.text = max < 0 ? "?" : $"{max}";
            
            var stockCount = bpInterface.GetStockCount(id);
            var booked = bpInterface.GetBookedCount(id);
            
            // With no selection, placed counts every exportable instance of the chosen category
            // prefab, or 0 when none is chosen. The id argument plays no part in this count.
            if (selectionManager.Count == 0)
            {
                var placed = categorySelectionController.ItemPrefab == null 
                    ? 0 
                    : instanceManager.AllExportableItems.Count(i => i.ID.Equals(categorySelectionController.ItemPrefab.GetUniqueId()));
                PlacedCountTextField.text = $"{placed}";
                BookedCountTextField.text = booked < 0 ? "?" : $"{booked}";
                Colorize(max, placed, stockCount, booked);
            }
            else
            {
                // With a selection, placed comes from GetArticleCount, which depends on the
                // selection size and the count mode.
                var placed = GetArticleCount(id);
                PlacedCountTextField.text = $"{placed}";
                BookedCountTextField.text = booked < 0 ? "?" : $"{booked}";
                Colorize(max, placed, stockCount, booked);
            }
            // The table and seat labels depend on the same selection, so they are refreshed with
            // the counts as well as on their own change event.
            UpdateTableStats();
        }

        private void UpdateTableStats()
        {
            var tableCount = GetTableCount();
            // Each label is hidden instead of showing 0.
            if (tableCount > 0)
            {
                TableCountTextField.gameObject.SetActive(true);
                TableCountTextField.text = $"{tableCount}";
            }
            else
            {
                TableCountTextField.gameObject.SetActive(false);
            }
            tableCount = GetSelectedTableSeatCount();
            if (tableCount > 0)
            {
                SeatCountTextField.gameObject.SetActive(true);
                SeatCountTextField.text = $"{tableCount}";
            }
            else
            {
                SeatCountTextField.gameObject.SetActive(false);
            }
        }

        private int GetTableCount()
        {
            // Counts selected non-null items that carry a Table component. Unity's bool conversion
            // of the GetComponent result is true only when the component is present.
            return selectionManager.SelectedItems().Count(i => i != null && i.GetComponent<Table>());
        }

        private int GetSelectedTableSeatCount()
        {
            return selectionManager.SelectedItems().Count(i => i != null && i.GetComponent<TableSeat>());
        }

        private void Colorize(int max, int placed, int stock, int booked)
        {
            // Only Single mode gets status colours. In Multi mode all three labels fall through to
            // the default colour.
            if (CurrentCountMode.Equals(CountMode.Single))
            {
                // Any negative input marks the data as unknown, and this check runs before all the
                // others.
                if ((max < 0 || placed < 0 || stock < 0 || booked < 0))
                {
                    PlacedCountTextField.color = bpColorSettings.UnknownValue;
                    MaxCountTextField.color = bpColorSettings.UnknownValue;
                    BookedCountTextField.color = bpColorSettings.UnknownValue;
                    return;
                }

                // Example: with max 4 and stock 10, placed 5 exceeds max, so all three labels turn
                // ValueTooHigh. Placed 3 with stock 2 does the same.
                if (placed > max ||
                    placed > stock)
                {
                    PlacedCountTextField.color = bpColorSettings.ValueTooHigh;
                    MaxCountTextField.color = bpColorSettings.ValueTooHigh;
                    BookedCountTextField.color = bpColorSettings.ValueTooHigh;
                    return;
                }

                // Example: max 4 with placed 4 gives ValuesMatch. Max 0 with placed 0 stays
                // default, because a zero placed count is excluded.
                if (placed == max &&
                    placed != 0)
                {
                    PlacedCountTextField.color = bpColorSettings.ValuesMatch;
                    MaxCountTextField.color = bpColorSettings.ValuesMatch;
                    BookedCountTextField.color = bpColorSettings.ValuesMatch;
                    return;
                }
            }
            PlacedCountTextField.color = bpColorSettings.DefaultTextColor;
            MaxCountTextField.color = bpColorSettings.DefaultTextColor;
            BookedCountTextField.color = bpColorSettings.DefaultTextColor;
        }

        private int GetArticleCount(int id)
        {
            // With one item selected, this counts every exportable instance with that id, not only
            // the selected one, and skips instances marked NonCountable.
            if (selectionManager.Count == 1)
                return instanceManager.AllExportableItems.Count(i =>
                    i.GetComponent<NonCountable>() == null && i.ID.Equals(id));
            // In Multi mode, placed is simply the selection size, whatever the ids. In Single
            // mode, only selected countable items with the id are counted.
            return CurrentCountMode.Equals(CountMode.Single)
                ? selectionManager.SelectedItems().Count(i => i.GetComponent<NonCountable>() == null && i.ID.Equals(id))
                : selectionManager.Count;
        }
    }
}
