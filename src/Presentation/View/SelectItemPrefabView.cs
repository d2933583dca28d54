/*
 * Keeps four chained TextMeshPro dropdowns (category, subcategory, variant group, item prefab) in
 * step with a category selection controller and an availability controller. Injection wires both
 * directions: dropdown index changes go to handlers that call the selection controller, and
 * controller change streams either move a dropdown to a value or rebuild its options. Initialize
 * then fills every list and selects the first category. The item dropdown carries a blank first
 * entry meaning no prefab, so its indexes are shifted by one. While that dropdown is open, hover
 * triggers on its entries load and show a preview image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Controller.Items;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using Infrastructure.ReactiveBindings.UI;
using JetBrains.Annotations;
using Plugins.UISetExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace Presentation.View
{
    public class SelectItemPrefabView : Presenter, IInitializable
    {
        [SerializeField]
        [Tooltip("Drag the CanvasGroup which looks the category selection here")]
        private CanvasGroup CanvasGroup;
        [SerializeField]
        [Tooltip("Drag Dropdown here which controls Category selection")]
        private TMP_Dropdown CategoryDropdown;
        [FormerlySerializedAs("SubCategoryDropdown")]
        [SerializeField]
        [Tooltip("Drag Dropdown here which controls Subcategory selection")]
#pragma warning disable 649
        private TMP_Dropdown SubcategoryDropdown;
#pragma warning restore 649
        [SerializeField]
        [Tooltip("Drag Dropdown here which controls VariantGroup selection")]
#pragma warning disable 649
        private TMP_Dropdown VariantGroupDropdown;
#pragma warning restore 649

        [SerializeField]
        [Tooltip("Drag Dropdown here which controls Item prefab selection")]
        private TMP_Dropdown ItemPrefabDropdown;
        [SerializeField]
        private Transform ObjectPreview;
        [SerializeField]
        private CustomToggle AdvancedTab;

        private CategorySelectionController categorySelectionController;
        private IAvailableItemPrefabController availableItemPrefabController;
	    private ItemController itemController;

        /// <summary>
        /// Zenject calls this before Initialize, so Bind has subscribed every dropdown and
        /// controller stream by the time SetInitialDropdownValue pushes the first category.
        /// </summary>
        [Inject]
        [UsedImplicitly]
        private void Inject(CategorySelectionController csc, IAvailableItemPrefabController ipc, ItemController itemController)
        {
            categorySelectionController = csc;
            availableItemPrefabController = ipc;
            this.itemController = itemController;
            Bind();
        }

        # region Dropdown values

        /// <summary>
        /// Each list is kept in the same order as its dropdown's entries, so a dropdown index
        /// converts straight to an element; the Update*Dropdown methods replace the lists whole.
        /// </summary>
        private List<Category> categoryOptions = new List<Category>();
        private List<Subcategory> subcategoryOptions = new List<Subcategory>();
        private List<IVariantGroup> variantGroupOptions = new List<IVariantGroup>();
        private List<IAddressableItemPrefab> itemPrefabOptions = new List<IAddressableItemPrefab>();
        /// <summary>
        /// Item dropdown entry 0 is the blank option, so entry i holds itemPrefabOptions[i - 1];
        /// with prefabs [A, B] the dropdown reads [blank, A, B] and index 2 selects B.
        /// </summary>
        private const int NoItemPrefabSelectedIndex = 0;
        private const int NoItemPrefabIndexShift = 1;
        /// <summary>
        /// Last seen open state of the item dropdown, letting Update act only on the frame it opens
        /// or closes.
        /// </summary>
        private bool itemPrefabDropdownExpanded;


        /// <summary>
        /// Shared by every instance; its empty text is the no-prefab entry.
        /// </summary>
        private static readonly TMP_Dropdown.OptionData NoItemPrefabOptionData = new TMP_Dropdown.OptionData("");
        # endregion Dropdown values

        /// <summary>
        /// On opening, hover triggers are attached to the entries of the list now shown and
        /// AdvancedTab is closed; on closing, the preview is hidden.
        /// </summary>
        private void Update()
        {
            if (ItemPrefabDropdown.IsExpanded)
            { 
                if (!itemPrefabDropdownExpanded)
                {
                    itemPrefabDropdownExpanded = true;
                    CreateOptionTrigger();
                    AdvancedTab.Close();
                }
            }
            else if (itemPrefabDropdownExpanded)
            {
                itemPrefabDropdownExpanded = false;
                // The argument is unused, so null is enough to hide the preview.
                OnPointerExitDelegate(null);
            }
         
        }

        public void Initialize()
        {
            SetInitialDropdownValue();
        }

        /// <summary>
        /// Options come from the availability controller's current values; if there are no
        /// categories, nothing is selected and an error is logged.
        /// </summary>
        private void SetInitialDropdownValue()
        {
            IAvailableItemPrefabController apic = availableItemPrefabController;

            UpdateCategoryDropdown(apic.GetAvailableCategories());
            UpdateSubcategoryDropdown(apic.GetAvailableSubCategories());
            UpdateVariantGroupDropdown(apic.GetAvailableVariantGroups());
            UpdateItemPrefabDropdown(apic.GetAvailableItemPrefabs());

Log($"Dropdowns initialized with:Categories {categoryOptions.Count}, subcategories {subcategoryOptions.Count}, variantGroups {variantGroupOptions.Count} and item prefabs {itemPrefabOptions.Count}");

            if (categoryOptions.Any())
            {
                Category defaultCategory = categoryOptions.First();
                Log($"Change default category to {defaultCategory}");
                // Only the category is set here; ShowCategory is subscribed to the controller's
                // category change stream in BindControllerToView.
                categorySelectionController.SetCategory(defaultCategory);
            }
            else
            {
                Debug.LogError($"Failed to get any category options");
            }
        }


	

#region Bind ViewModel and View


        private void Bind()
        {
            BindViewToController();
            BindControllerToView();
        }

        private void BindViewToController()
        {
            // Each dropdown's selected index goes to a handler that maps it back through the
            // matching option list.
            Bind(CategoryDropdown).To(OnCategorySelectionChanged);
            Bind(SubcategoryDropdown).To(OnSubcategorySelectionChanged);
            Bind(VariantGroupDropdown).To(OnVariantGroupSelectionChanged);
            Bind(ItemPrefabDropdown).To(OnItemPrefabSelectionChanged);
        }

        /// <summary>
        /// Entries are taken in child order; the loop starts at 1 so that toggle k maps to
        /// itemPrefabOptions[k - 1], skipping the blank entry.
        /// </summary>
        private void CreateOptionTrigger()
        {
            Toggle[] toggles = ItemPrefabDropdown.GetComponentsInChildren<Toggle>();
            for(var item = 1; item < toggles.Length; item++)
            {
                Toggle toggle = toggles[item];
                // A for loop shares one variable across iterations, so the lambdas need this
                // per-iteration copy; without it every entry would read the final value of item.
                int itemIndex = item;
                // A new EventTrigger is added each time the list opens, on the toggles of that
                // open list.
                EventTrigger et = toggle.gameObject.AddComponent<EventTrigger>();

                EventTrigger.Entry pointerEnterEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerEnter
                };
                // The prefab is looked up when the pointer enters, so it reflects
                // itemPrefabOptions at that moment.
                pointerEnterEntry.callback.AddListener(data => OnPointerEnterDelegate(data as PointerEventData, itemPrefabOptions[itemIndex - 1]));
                et.triggers.Add(pointerEnterEntry);

                EventTrigger.Entry pointerExitEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerExit
                };
                pointerExitEntry.callback.AddListener(data => OnPointerExitDelegate(data as PointerEventData));
                et.triggers.Add(pointerExitEntry);

                EventTrigger.Entry scrollEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.Scroll
                };
                // Since the EventTrigger handles scroll events on the toggle, they no longer
                // bubble to the ScrollRect, so this forwards them by hand.
                scrollEntry.callback.AddListener(data => OnScrollDelegate(data as PointerEventData));
                et.triggers.Add(scrollEntry);
            }
        }

        /// <summary>
        /// Selection changes move a dropdown to a value; availability changes rebuild a dropdown's
        /// options.
        /// </summary>
        private void BindControllerToView()
        {
	        var csc = categorySelectionController;
            When(csc.SelectedCategoryChanged()).Call(ShowCategory);
            When(csc.SelectedSubcategoryChanged()).Call(ShowSubcategory);
            When(csc.SelectedVariantGroupChanged()).Call(ShowVariantGroup);
            When(csc.SelectedItemPrefabChanged()).Call(ShowItemPrefab);

            var apic = availableItemPrefabController;
            When(apic.AvailableCategoriesChanged()).Call(UpdateCategoryDropdown);
            When(apic.AvailableSubCategoriesChanged()).Call(UpdateSubcategoryDropdown);
            When(apic.AvailableVariantGroupsChanged()).Call(UpdateVariantGroupDropdown);
            When(apic.AvailableItemPrefabsChanged()).Call(UpdateItemPrefabDropdown);
        }
#endregion

        #region Update Dropdown Options
        private void UpdateCategoryDropdown(IEnumerable<Category> availableCategories)
        {
            // Sorted by the UI text so entries appear in alphabetical order of what the user
            // reads; the dropdown then resets to the first entry.
            categoryOptions = availableCategories.OrderBy(Enums.ToStringUI).ToList();
            IEnumerable<TMP_Dropdown.OptionData> dropdownOptions = from c in categoryOptions select new TMP_Dropdown.OptionData(Enums.ToStringUI(c));
            CategoryDropdown.options = dropdownOptions.ToList();
            CategoryDropdown.Set(0);
            CategoryDropdown.RefreshShownValue(); //force UI update
        }

        private void UpdateSubcategoryDropdown(IEnumerable<Subcategory> availableSubCategories)
        {

            subcategoryOptions = availableSubCategories.OrderBy(Enums.ToStringUI).ToList();
            IEnumerable<TMP_Dropdown.OptionData> options = from c in subcategoryOptions select new TMP_Dropdown.OptionData(Enums.ToStringUI(c));
            SubcategoryDropdown.options = options.ToList();
            SubcategoryDropdown.Set(0);
            SubcategoryDropdown.RefreshShownValue(); //force UI update
        }

        private void UpdateVariantGroupDropdown(IEnumerable<IVariantGroup> availableVariantGroups)
        {
            variantGroupOptions = availableVariantGroups.OrderBy(g => g.GetGroupName()).ToList();
            List<TMP_Dropdown.OptionData> options = variantGroupOptions.Select(g => new TMP_Dropdown.OptionData(g.GetGroupName())).ToList();
            VariantGroupDropdown.options = options;
            VariantGroupDropdown.Set(0);
            VariantGroupDropdown.RefreshShownValue(); //force UI update
        }

        private void UpdateItemPrefabDropdown(IEnumerable<IAddressableItemPrefab> availableItemPrefabs)
        {
            // Sorted by display name but labelled with variant name; the blank option is prepended
            // so index 0 means no prefab, and two prefabs give three entries.
            itemPrefabOptions = availableItemPrefabs.OrderBy(a => a.GetItemDisplayName()).ToList();

            List<TMP_Dropdown.OptionData> options = itemPrefabOptions
                .Select(a => new TMP_Dropdown.OptionData(a.GetVariantName())).ToList()
                .Prepend(NoItemPrefabOptionData).ToList();
            ItemPrefabDropdown.options = options;
            ItemPrefabDropdown.Set(0);
            ItemPrefabDropdown.RefreshShownValue(); //force UI update
        }


        /// <summary>
        /// The open state is checked before and again after the await, because the list may have
        /// closed while the prefab loaded, and a late image must not reopen the preview.
        /// </summary>
        private async void OnPointerEnterDelegate(PointerEventData arg0, IAddressableItemPrefab prefab)
        {
            if(!itemPrefabDropdownExpanded) return;

            IItem itemGameObject = await itemController.GetPrefab(prefab.GetUniqueId());
            Sprite image = itemGameObject.GetPreviewImage();
            if (image && itemPrefabDropdownExpanded)
            {
                ObjectPreview.gameObject.SetActive(true);
                // The preview sprite goes on the Image of ObjectPreview's second child.
                ObjectPreview.GetChild(1).GetComponent<Image>().sprite = image;
            }
        }
        private void OnPointerExitDelegate(PointerEventData arg0)
        {
            ObjectPreview.gameObject.SetActive(false); 
        }

        private void OnScrollDelegate(PointerEventData args0)
        {
            // The wheel delta is divided by the option count so one step moves about one entry:
            // with 20 prefabs and a delta of (0, 1) the position rises by 0.05.
            ItemPrefabDropdown.GetComponentInChildren<ScrollRect>().normalizedPosition += args0.scrollDelta / itemPrefabOptions.Count;
        }
        #endregion Update Dropdown Options

        #region Update Dropdown Values

        private void ShowCategory(Category category)
        {
            // IndexOf returns -1 for a category not in the list, which Set receives just like
            // ClearDropdown's no-value index.
            CategoryDropdown.Set(categoryOptions.IndexOf(category));
            CategoryDropdown.RefreshShownValue(); //force UI update
        }

        private void ShowSubcategory(Subcategory subcategory)
        {
            SubcategoryDropdown.Set(subcategoryOptions.IndexOf(subcategory));
            SubcategoryDropdown.RefreshShownValue(); //force UI update
        }

        private void ShowVariantGroup(IVariantGroup variantGroup)
        {
            VariantGroupDropdown.Set(variantGroupOptions.IndexOf(variantGroup));
            VariantGroupDropdown.RefreshShownValue(); //force UI update
        }

        private void ShowItemPrefab(IAddressableItemPrefab item)
        {
            // Shifted past the blank entry; a null or unlisted item gives IndexOf -1, so 1 + -1
            // selects entry 0, the blank option.
            ItemPrefabDropdown.Set(NoItemPrefabIndexShift + itemPrefabOptions.IndexOf(item));
            ItemPrefabDropdown.RefreshShownValue(); //force UI update
        }
        #endregion Update Dropdown Values

        #region OnDropdownValueChanged

        /// <summary>
        /// An index past the list clears the dropdown; a negative one is logged and ignored. A
        /// valid choice sets the category, then resets subcategory and variant group to their first
        /// options and clears the item prefab, stopping early if a list is empty.
        /// </summary>
        private void OnCategorySelectionChanged(int index)
        {
            if (index >= categoryOptions.Count)
            {
                ClearDropdown(CategoryDropdown);
                return;
            }
            if (index < 0)
            {
                Debug.Log($"Tried to select category at index:{index}");
                return;
            }


            Category selectedCategory = categoryOptions[index];
            categorySelectionController.SetCategory(selectedCategory);

            if (!subcategoryOptions.Any())
            {
                Debug.LogError("Failed to update SubCategories because no options are available");
                return;
            }

            //set subcategory
            if (!subcategoryOptions.Any())
            {
                Debug.LogError("Error: subcategoryOptions empty");
                return;
            }
            Subcategory defaultSubcategory = subcategoryOptions.First();
            categorySelectionController.SetSubcategory(defaultSubcategory);

            if (!variantGroupOptions.Any())
            {
                Debug.LogError("Failed to update variantGroupOptions because no options are available");
                return;
            }

            //set variantGroup
            if (!variantGroupOptions.Any())
            {
                Debug.LogError("Error: variantGroupOptions empty");
                return;
            }
            IVariantGroup defaultVariantGroup = variantGroupOptions.First();
            categorySelectionController.SetVariantGroup(defaultVariantGroup);
            categorySelectionController.SetItemPrefab(null);
        }

        /// <summary>
        /// Same pattern one level down: the variant group resets to its first option and the item
        /// prefab to none.
        /// </summary>
        private void OnSubcategorySelectionChanged(int index)
        {
            if (index >= subcategoryOptions.Count)
            {
                ClearDropdown(SubcategoryDropdown);
                return;
            }
            if (index < 0)
            {
                Debug.Log($"Tried to select subcategory at index:{index}");
                return;
            }

            Subcategory subcategory = subcategoryOptions[index];
            categorySelectionController.SetSubcategory(subcategory);

            //set first variantGroup
            if (!variantGroupOptions.Any())
            {
                Debug.LogError("Error: variantGroupOptions empty");
                return;
            }
            IVariantGroup defaultVariantGroup = variantGroupOptions.First();
            categorySelectionController.SetVariantGroup(defaultVariantGroup);
            categorySelectionController.SetItemPrefab(null);
        }

        private void OnVariantGroupSelectionChanged(int index)
        {
            if (index >= variantGroupOptions.Count)
            {
                ClearDropdown(VariantGroupDropdown); //clear dropdown value
                return;
            }
            if (index < 0)
            {
                Debug.Log($"Tried to select variantGroup at index:{index}");
                return;
            }


            IVariantGroup variantGroup = variantGroupOptions[index];
            // Choosing a variant group clears the item prefab selection.
            categorySelectionController.SetVariantGroup(variantGroup);
            categorySelectionController.SetItemPrefab(null);
        }

        private void OnItemPrefabSelectionChanged(int index)
        {
            // Valid indexes run from 0 to Count because of the blank entry; with 3 prefabs, index
            // 3 selects itemPrefabOptions[2] and index 4 clears the dropdown.
            if (index >= itemPrefabOptions.Count + NoItemPrefabIndexShift)
            {
                ClearDropdown(ItemPrefabDropdown); //clear dropdown value
                return;
            }

            // Index 0, the blank entry, or any negative index selects no prefab.
            if (index <= NoItemPrefabSelectedIndex)
            {
                categorySelectionController.SetItemPrefab(null);
                return;
            }

            index -= NoItemPrefabIndexShift;
            //Note: 0 will be 'NONE' element
            IAddressableItemPrefab itemPrefab = itemPrefabOptions[index];
            categorySelectionController.SetItemPrefab(itemPrefab);
		}

        private void ClearDropdown(TMP_Dropdown dropdown)
        {
            // -1 leaves the dropdown with no entry selected.
            dropdown.Set(-1);//no value
            dropdown.RefreshShownValue(); //force UI update
        }


#endregion
        
        
        /// <summary>
        /// Calls compile only when DEBUG_ITEMPREFABVIEW is defined; otherwise they and their
        /// interpolated arguments are removed, and the body is empty anyway.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_ITEMPREFABVIEW")]
        static void Log(string msg)
        {
        }
    }
}
