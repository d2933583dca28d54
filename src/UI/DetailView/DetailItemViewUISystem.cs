/*
 * Runs the item detail panel. Show selects the item and copies the current selection, minus nulls
 * and items with HideInDetailView, into a preview list. A single index into that list picks the
 * item whose size fields, variant dropdown, booth import button, colour picker and sub-views
 * UpdateDetailView refreshes. Zenject's Inject stores the managers, registers the panel with the
 * detail view system and closes the exit menu whenever the top-down camera moves or zooms. Start
 * then wires buttons, fields and manager events, hides the panel and binds the child sub-views.
 * Colour and size edits go to the managers for the selection, and each one pushes an undo step.
 */
#define DEBUG_DETAILITEMVIEW

using System;
using System.Collections.Generic;
using System.Linq;
using Actions;
using Infrastructure.Enums;
using Infrastructure.IModel;
using Infrastructure.ReactiveBindings.UI;
using Main.Galmeno.Application.Model.Behaviour;
using JetBrains.Annotations;
using Model.Behaviour;
using Controller.Items;
using Cysharp.Threading.Tasks;
using Main.Galmeno.Manager.BoothImporter;
using Model.Behaviour.Colorables;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.Scenes;
using Plugins.Spaghetti.GalreVik.UI.InputFields;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using TMPro;
using Manager;
using Model.Items;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using Plugins.Spaghetti.GalreVik.Util.Parser;
using Systems;
using Systems.DetailItemSubViews;
using Systems.ExitPaths.Visualization;
using UI.DetailView;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;
using Zenject;


namespace UI.DetailView
{
    /// <summary>
    /// Preserve keeps Unity's managed code stripping from removing this type.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public class DetailItemViewUISystem : Presenter
    {
        public TMP_Text VariantChooserLabel;
        public TMP_Dropdown VariantDropdown;
        public ExitUIMenu ExitMenu;
        public Image RenderTexture;
        public TMP_Text ItemName;

        [Header("Other")]
        public Button ImportBoothFileButton;


        public ColorPickerControl ColorPickerControl;
        public DetailItemViewColorpicker ColorPicker;

        private ChooseVariantAction chooseVariantAction;
        private CameraSystem cameras;
        /// <summary>
        /// The filtered selection the panel pages through. Show replaces it and Hide clears it, so
        /// every handler checks currentPreviewItem against its count before indexing.
        /// </summary>
        private List<Item> previewItems = new List<Item>();
        /// <summary>
        /// Kept in the same order as the dropdown options, so a dropdown index can be used directly
        /// as an index into this list in SwapVariant.
        /// </summary>
        private List<IAddressableItemPrefab> currentItemVariants = new List<IAddressableItemPrefab>();
        /// <summary>
        /// Can be -1 after Show when the shown item was filtered out of previewItems, because
        /// IndexOf returns -1 for a missing item.
        /// </summary>
        private int currentPreviewItem;

        public Button NextPreviewItemButton;
        public Button PreviousPreviewItemButton;
        private LightManager lightManager;
        private TransformationManager transformationManager;
        private SelectionManager selectionManager;
        private DoUndoManager doUndoManager;
        [FormerlySerializedAs("modularSizeIFX")] public RangedDecimalInputField ModularSizeX;
        [FormerlySerializedAs("modularSizeIFY")] public RangedDecimalInputField ModularSizeY;
        private Visualizer visualizer;
        public GameObject ItemDetailView;
        private InstanceManager instanceManager;
        private BoothImporter boothImporter;
        private BoxImporter boxImporter;
        private PlacementManager placementManager;
        private ItemController itemController;
        private TableSeatVariantController tableSeatVariantController;
        private SceneSystem sceneSystem;
        private IFileBrowserSystem fileBrowser;
        private NotificationSystem notificationSystem;
        private DetailItemSubView[] subViews;

        /// <summary>
        /// Returns the cutlery toggle of the first TableDetailSubView found among the bound
        /// sub-views, or null when none of them is a table view.
        /// </summary>
        public Toggle CutleryToggle
        {
            get
            {
                foreach (DetailItemSubView view in subViews)
                {
                    if (view is TableDetailSubView tableDetailSubView)
                    {
                        return tableDetailSubView.CutleryToggle;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Called by Zenject, which the Inject attribute marks; UsedImplicitly stops JetBrains
        /// analysis from flagging the method as unused.
        /// </summary>
        [UsedImplicitly]
        [Inject]
        void Inject(ChooseVariantAction cva, LightManager lightMgr, TransformationManager transformationMgr, CameraSystem cameraMgr,
            SelectionManager selectionMgr, DoUndoManager doUndoMgr, DetailViewSystem detailViewSys, ItemController itemCtrl,
            Visualizer visualize, InstanceManager instanceMgr, PlacementManager placementMgr, TableSeatVariantController tableSeatVariantController,
            BoothImporter boothImporter, BoxImporter boxImporter, SceneSystem sceneSystem, IFileBrowserSystem fileBrowser, NotificationSystem notificationSystem)
        {
            cameras = cameraMgr;
            this.chooseVariantAction = cva;
            this.lightManager = lightMgr;
            this.transformationManager = transformationMgr;
            this.selectionManager = selectionMgr;
            this.doUndoManager = doUndoMgr;
            this.itemController = itemCtrl;
            // Hands this panel to the detail view system, which can then call Show, Hide and
            // Refresh on it.
            detailViewSys.RegisterDetailViewUISystem(this);
            this.placementManager = placementMgr;
            this.instanceManager = instanceMgr;
            this.tableSeatVariantController = tableSeatVariantController;
            this.boothImporter = boothImporter;
            this.boxImporter = boxImporter;
            this.sceneSystem = sceneSystem;
            this.fileBrowser = fileBrowser;
            this.notificationSystem = notificationSystem;

            // Each edit of the exit count field is forwarded to the menu as it happens; AddTo ties
            // the subscription to this object's lifetime.
            ExitMenu.InputField.onValueChanged.AsObservable().Subscribe(ExitMenu.UpdateExitCount).AddTo(this);

            // Close exit menu if camera is moved because button position would be invalid
            cameras.ObserveEveryValueChanged(_ => _.TopdownCamera.transform.position).Subscribe(_ => DeactivateExitMenu()).AddTo(this);
            cameras.ObserveEveryValueChanged(_ => _.TopdownCamera.Camera.orthographicSize).Subscribe(_ => DeactivateExitMenu()).AddTo(this);

            visualizer = visualize;
        }

        /// <summary>
        /// Wires the UI events. The injected managers are needed by these handlers, so the
        /// subscriptions are made here rather than in a field initializer.
        /// </summary>
        void Start()
        {
            NextPreviewItemButton.onClick.AsObservable().Subscribe(_ => NextPreviewItem());
            PreviousPreviewItemButton.onClick.AsObservable().Subscribe(_ => PreviousPreviewItem());

            // A picked colour goes to the selected lights; a previewed item whose variant is
            // "Chroma" is also recoloured through its Chroma component. The panel is then
            // refreshed and one undo step is pushed.
            ColorPickerControl.onValueChanged.AsObservable().Subscribe(value =>
            {
                lightManager.SetColorForSelected(value);

                // The preview list may be empty after Hide, so the index is checked before use.
                if (currentPreviewItem >= 0 && currentPreviewItem < previewItems.Count)
                {
                    if (previewItems[currentPreviewItem].VariantName == "Chroma")
                    {
                        previewItems[currentPreviewItem].GetComponent<Chroma>()?.SetColor(value);
                    }

                    UpdateDetailView(previewItems[currentPreviewItem]);
                }

                doUndoManager.Push();
            }).AddTo(this);

            // Width edits resize the selection along X; the panel is refreshed so the fields match
            // the new scale.
            ModularSizeX.DecimalValue.Subscribe(value =>
            {
                transformationManager.ResizeSelectedX(value);
                if (currentPreviewItem >= 0 && currentPreviewItem < previewItems.Count)
                {
                    UpdateDetailView(previewItems[currentPreviewItem]);
                }

                doUndoManager.Push();
            }).AddTo(this);

            // The Y field drives ResizeSelectedY, which UpdateModularSizeValues reads back from
            // localScale.z, the item's depth.
            ModularSizeY.DecimalValue.Subscribe(value =>
            {
                transformationManager.ResizeSelectedY(value);
                if (currentPreviewItem >= 0 && currentPreviewItem < previewItems.Count)
                {
                    UpdateDetailView(previewItems[currentPreviewItem]);
                }

                doUndoManager.Push();
            }).AddTo(this);

            // Every exit button the visualizer creates has its click routed to UpdateExitMenu, so
            // clicking a sign opens the menu next to it.
            visualizer.ExitButtonCreated.Subscribe(button =>
            {
                button.OnExitButtonClicked.Subscribe(UpdateExitMenu);
            }).AddTo(this);

            // Deselecting everything closes the exit menu, through the null branch of
            // UpdateExitMenu.
            selectionManager.OnDeselectionAll.Subscribe(_ => UpdateExitMenu(null)).AddTo(this);
            // When an item is deregistered, its instance ID is compared with the previewed item,
            // and the panel hides if they match.
            instanceManager.ItemDeregisteredByInstanceID()
                .Subscribe(CheckIfDetailViewNeedsHiding)
                .AddTo(this);

            // Collects the Booth component of each selected item, searching children too, and
            // passes the sequence to the booth importer. Items without a booth contribute null.
            ImportBoothFileButton.OnClickAsObservable().Subscribe(_ =>
            {
                boothImporter.PrepareLoadBoothDatas(selectionManager.SelectedItems()
                    .Select(i => i.GetComponentInChildren<Booth>()));
            });

            // A dropdown change swaps the selection to the chosen variant. The option index is
            // also the index into currentItemVariants.
            VariantDropdown.onValueChanged.AsObservable().Subscribe(async _ => await SwapVariant(_));

            // The panel starts hidden. Hide does not touch subViews, so calling it before they are
            // gathered is fine.
            Hide();
            subViews = GetComponentsInChildren<DetailItemSubView>();
            foreach (var view in subViews)
            {
                // Placeholder sub-views raise a request for the texture scale popup, which is
                // routed to this class's ShowTextureScalePopup.
                if (view is PlaceholderDetailSubView person)
                {
                    person.ShowTextureScalePopup += ShowTextureScalePopup;
                }

                view.Bind();
            }
        }

        /// <summary>
        /// Opens the shared texture scale popup and attaches one-off listeners to its three buttons
        /// for the given context. Confirm means downscale; cancel and close both mean keep full
        /// size. Because AddListener accumulates, HideTextureScalePopup must remove them, or a
        /// later showing would also fire these handlers. The path and textureIndex arguments are
        /// used only by the placeholder case, where the closures capture them.
        /// </summary>
        public void ShowTextureScalePopup(TextureScaleContext context, string path = "", int textureIndex = 0)
        {
            DialogUISystem ui = notificationSystem.RegisteredDialogUISystem;
            ui.TextureScalePopup.gameObject.SetActive(true);
            switch (context)
            {
                case TextureScaleContext.BOOTHIMPORTER:
                    ui.TextureScaleConfirmButton.onClick.AddListener(() =>
                    {
                        boothImporter.DownScaleTextures(true);
                        HideTextureScalePopup();
                    });
                    ui.TextureScaleCancelButton.onClick.AddListener(() =>
                    {
                        boothImporter.DownScaleTextures(false);
                        HideTextureScalePopup();
                    });
                    ui.TextureScaleCloseButton.onClick.AddListener(() =>
                    {
                        boothImporter.DownScaleTextures(false);
                        HideTextureScalePopup();
                    });
                    break;
                case TextureScaleContext.BOXIMPORTER:
                    ui.TextureScaleConfirmButton.onClick.AddListener(() =>
                    {
                        boxImporter.DownScaleTextures(true);
                        HideTextureScalePopup();
                    });
                    ui.TextureScaleCancelButton.onClick.AddListener(() =>
                    {
                        boxImporter.DownScaleTextures(false);
                        HideTextureScalePopup();
                    });
                    ui.TextureScaleCloseButton.onClick.AddListener(() =>
                    {
                        boxImporter.DownScaleTextures(false);
                        HideTextureScalePopup();
                    });
                    break;
                // Both placeholder handlers call SetTexture with checkFileSize false, so applying
                // the texture cannot reopen this popup.
                case TextureScaleContext.PLACEHOLDER:
                    ui.TextureScaleConfirmButton.onClick.AddListener(() =>
                    {
                        SetTexture(path, textureIndex, false, scaleTexture: true);
                        HideTextureScalePopup();
                    });
                    ui.TextureScaleCancelButton.onClick.AddListener(() =>
                    {
                        SetTexture(path, textureIndex, false, false);
                        HideTextureScalePopup();
                    });
                    ui.TextureScaleCloseButton.onClick.AddListener(() =>
                    {
                        SetTexture(path, textureIndex, false, false);
                        HideTextureScalePopup();
                    });
                    break;
            }
        }

        /// <summary>
        /// Closes the popup and removes every listener from its three buttons, undoing the
        /// AddListener calls made when it was shown.
        /// </summary>
        private void HideTextureScalePopup()
        {
            notificationSystem.RegisteredDialogUISystem.TextureScalePopup.gameObject.SetActive(false);
            notificationSystem.RegisteredDialogUISystem.TextureScaleConfirmButton.onClick.RemoveAllListeners();
            notificationSystem.RegisteredDialogUISystem.TextureScaleCancelButton.onClick.RemoveAllListeners();
            notificationSystem.RegisteredDialogUISystem.TextureScaleCloseButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Reads the whole file, then applies it to the Placeholder on the current preview item.
        /// With checkFileSize, files over 2,000,000 bytes open the scale popup instead. For
        /// example, 2,500,000 bytes opens the popup and 1,500,000 bytes is applied at once.
        /// Requires currentPreviewItem to index a valid item.
        /// </summary>
        private void SetTexture(string path, int index, bool checkFileSize, bool scaleTexture)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            bool setTexture = false;

            // Check file size to ask to be downscaled. If not the case
            // or if the texture needs to be downscaled, we set the file.
            if (checkFileSize)
            {
                // Not more than 2 MB / 2 000 000 bytes/characters
                if (bytes.Length > 2000000)
                {
                    // Show popup
                    ShowTextureScalePopup(TextureScaleContext.PLACEHOLDER);
                }
                else
                {
                    setTexture = true;
                }
            }
            else
            {
                setTexture = true;
            }

            // Set texture after possible checks
            if (setTexture)
            {
                // index chooses which texture slot of the placeholder material receives the bytes;
                // scaleTexture is passed through to it.
                previewItems[currentPreviewItem].GetComponent<Placeholder>().SetTextureDataToMaterial(bytes, index, scaleTexture);
            }
        }

        /// <summary>
        /// Loads the prefab for the chosen variant by its unique ID and replaces the current
        /// selection with its Item.
        /// </summary>
        private async UniTask SwapVariant(int index)
        {
            GameObject prefab = (await itemController.GetPrefab(currentItemVariants[index].GetUniqueId()))
                .GetGameObject();

            Item item = prefab.GetComponent<Item>();
            // Table prefabs get a TableSeat component added to the loaded prefab object if they
            // lack one. The null check keeps repeated swaps from adding a second component.
            if (item.VariantGroup.GetSubcategory() == Infrastructure.Enums.Categories.Subcategory.Table && (prefab.GetComponent<TableSeat>() == null))
            {
                prefab.AddComponent<TableSeat>();
            }

            await placementManager.ReplaceSelectedWithVariant(item);
        }

        /// <summary>
        /// Hides the panel only when the removed instance is the item currently shown.
        /// </summary>
        private void CheckIfDetailViewNeedsHiding(int instanceID)
        {
            if (currentPreviewItem >= 0 && currentPreviewItem < previewItems.Count
                && instanceID == previewItems[currentPreviewItem].InstanceID)
            {
                Hide();
            }
        }

        /// <summary>
        /// A null button closes the menu. Clicking the button the open menu already targets does
        /// nothing, so the open animation is not replayed. Otherwise the menu is retargeted to the
        /// button's sink, placed beside the sign, reset to the sink's maximum person count and
        /// animated in.
        /// </summary>
        private void UpdateExitMenu(EmergencyExitButton button)
        {
            if (button == null)
            {
                ExitMenu.gameObject.SetActive(false);
                return;
            }

            if (ExitMenu.CurrentTargetButton() == button && ExitMenu.gameObject.activeSelf)
            {
                return;
            }

            ExitMenu.gameObject.SetActive(true);
            ExitMenu.SetTargetButton(button);
            ExitMenu.SetCurrentSink(button.Sink);

            Vector3 pos = button.transform.position;
            // Moves the anchor right in world space by the sign's X scale, to its outer edge.
            pos = new Vector3(pos.x + button.transform.localScale.x, pos.y, pos.z);   // Move project button to the outside of the sign
            Vector3 worldPosToScreenPos = cameras.TopdownCamera.Camera.WorldToScreenPoint(pos);
            // Shifts right by half the menu width converted to screen pixels. For example, a width
            // of 200 with canvas scaleFactor 1.5 moves it 150 pixels, so the menu's left edge
            // meets the sign.
            worldPosToScreenPos = new Vector2(worldPosToScreenPos.x
                                              + ExitMenu.GetComponent<RectTransform>().rect.size.x / 2 *
                                              ExitMenu.GetComponentInParent<Canvas>().scaleFactor                   // Move project button to the outside of the sign
                , worldPosToScreenPos.y);
            ExitMenu.transform.position = worldPosToScreenPos;

            ExitMenu.SetPeopleCount(ExitMenu.CurrentSink().PersonCountMax);

            ExitMenu.GetComponentInChildren<Animation>().Play();
        }

        /// <summary>
        /// Clearing the target lets a click on the same button reopen the menu, because
        /// UpdateExitMenu only skips when the target matches and the menu is active.
        /// </summary>
        private void DeactivateExitMenu()
        {
            ExitMenu.gameObject.SetActive(false);
            ExitMenu.SetTargetButton(null);
        }

        private void SetVariantChooserVisibility(bool visible)
        {
            VariantChooserLabel.gameObject.SetActive(visible);
            VariantDropdown.gameObject.SetActive(visible);
        }

        /// <summary>
        /// C#'s % keeps the sign of the left operand, so the negative result is wrapped by hand.
        /// With 3 items, index 0 gives (0-1)%3 = -1, which becomes 2.
        /// </summary>
        private void PreviousPreviewItem()
        {
            currentPreviewItem = (currentPreviewItem - 1) % previewItems.Count;
            if (currentPreviewItem < 0)
            {
                currentPreviewItem = previewItems.Count - 1;
            }

            if (currentPreviewItem < 0 || currentPreviewItem >= previewItems.Count)
            {
                Debug.LogError(
                    $"Unable to get previous preview item because index out of bounds:{currentPreviewItem} of count:{previewItems.Count}");
                return;
            }

            UpdateDetailView(previewItems[currentPreviewItem]);
        }

        /// <summary>
        /// Wraps forwards; with 3 items, index 2 gives (2+1)%3 = 0.
        /// </summary>
        private void NextPreviewItem()
        {
            currentPreviewItem = (currentPreviewItem + 1) % previewItems.Count;

            if (currentPreviewItem < 0 || currentPreviewItem >= previewItems.Count)
            {
                Debug.LogError(
                    $"Unable to get next preview item because index out of bounds:{currentPreviewItem} of count:{previewItems.Count}");
                return;
            }

            UpdateDetailView(previewItems[currentPreviewItem]);
        }

        /// <summary>
        /// Activates the panel first, then checks the index. A negative index is logged and treated
        /// as 0; an index at or past the preview count is logged and the method returns.
        /// </summary>
        private void ShowItem(int index)
        {
            ItemDetailView.SetActive(true);

            if (index < 0)
            {
                Debug.Log(
                    $"Unable to open detail view because index is negative:{index}. Hotfix VR-1755: Reset index to 0.");
                index = 0;
            }

            if (index >= previewItems.Count)
            {
                Debug.Log(
                    $"Unable to open detail view because index is out of range:{index}>={previewItems.Count}");
                return;
            }

        }

        private void ShowColorPicker()
        {
            ColorPicker.gameObject.SetActive(true);
        }

        private void HideColorPicker()
        {
            ColorPicker.gameObject.SetActive(false);
        }

        /// <summary>
        /// Visibility is set on the X field's parent, so everything under that parent appears or
        /// disappears with it.
        /// </summary>
        private void ShowModularSizing()
        {
            ModularSizeX.transform.parent.gameObject.SetActive(true);
        }

        private void HideModularSizing()
        {
            ModularSizeX.transform.parent.gameObject.SetActive(false);
        }

        // BOOTH: display button containing booth import on item's detail-view
        private void ShowBoothImportButton()
        {
            ImportBoothFileButton.transform.parent.gameObject.SetActive(true);
        }

        // BOOTH: hide button containing booth import on item's detail-view
        private void HideBoothImportButton()
        {
            ImportBoothFileButton.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Writes each field only when it differs from the item's scale: X from localScale.x and Y
        /// from localScale.z.
        /// </summary>
        private void UpdateModularSizeValues(Item item)
        {
            if (Math.Abs(item.transform.localScale.x - ModularSizeX.DecimalValue.Value) >= 0.000000000001f)
            {
                ModularSizeX.UpdateValue(
                    Parse.ToString(item.transform.localScale.x), false);
            }

            if (Math.Abs(item.transform.localScale.z - ModularSizeY.DecimalValue.Value) >= 0.000000000001f)
            {
                ModularSizeY.UpdateValue(
                    Parse.ToString(item.transform.localScale.z), false);
            }
        }

        /// <summary>
        /// Ignores null items and items marked HideInDetailView. Otherwise it makes sure the item
        /// is selected and rebuilds the preview list from the whole selection. The paging arrows
        /// show only for two or more items. The panel is refreshed with checkActivateDetailView
        /// set, so it opens only if some control applies to the item.
        /// </summary>
        public void Show(Item item)
        {
            if (item == null || item.GetComponent<HideInDetailView>() != null)
            {
                Debug.Log("items or component was null");
                return;
            }

            RenderTexture.gameObject.SetActive(true);

            //check items if they are marked to be ignored
            if (!selectionManager.IsSelected(item))
            {
                selectionManager.Select(item);
            }

            // The same HideInDetailView filter as above, applied to every selected item, so hidden
            // ones are skipped when paging.
            previewItems = selectionManager.SelectedItems().Where(i => i != null && i.GetComponent<HideInDetailView>() == null).ToList();

            NextPreviewItemButton.gameObject.SetActive(previewItems.Count > 1);
            PreviousPreviewItemButton.gameObject.SetActive(previewItems.Count > 1);

            currentPreviewItem = previewItems.IndexOf(item);
            UpdateDetailView(item, true);
        }

        /// <summary>
        /// Re-runs UpdateDetailView for the current preview item, if the index is still valid, so
        /// the panel reflects external changes.
        /// </summary>
        public void Refresh()
        {
            if (currentPreviewItem >= 0 && currentPreviewItem < previewItems.Count)
            {
                UpdateDetailView(previewItems[currentPreviewItem]);
            }
        }

        /// <summary>
        /// Works out which controls apply to the item, shows or hides each one, lets every sub-view
        /// decide for itself, then opens the panel. With checkActivateDetailView set, the panel
        /// opens only if at least one control or sub-view is visible; without it, the panel always
        /// opens.
        /// </summary>
        private void UpdateDetailView(Item item, bool checkActivateDetailView = false)
        {
            ModularSize modularSize = (ModularSize)item.GetComponentInChildren<ModularSize>();

            if (modularSize != null)
            {
                UpdateModularSizeValues(item);
            }

            bool scalableVisible = modularSize != null;
            List<IAddressableItemPrefab> variants = itemController.GetVariants(item).ToList();
            // Variant selection needs more than one variant and is hidden for the
            // "SceneInteractive" group.
            bool variantChooserVisible = variants.Count > 1 && item.VariantGroup.GetGroupName() != "SceneInteractive"; //hide item obj selection for scene interactive items
            if (variantChooserVisible)
            {
                UpdateVariantDropdown(item, variants);
            }

            //BOOTH: booth import button visible if item contains a booth
            bool boothButtonVisible = item.GetComponentInChildren<Booth>() != null;

            SetModularSizingVisibility(scalableVisible);
            SetVariantChooserVisibility(variantChooserVisible);
            SetBoothImportButtonVisibility(boothButtonVisible);

            bool colorPickerVisible = false;
            bool anyVisible = false;

            // colorPickerVisible is overwritten by each visible sub-view, so the answer of the
            // last visible one in subViews order is kept.
            foreach (DetailItemSubView view in subViews)
            {

                if (view.CheckVisibility<MonoBehaviour>(item))
                {
                    view.gameObject.SetActive(true);
                    view.UpdateVisibility(item, previewItems);

                    colorPickerVisible = view.NeedsColorPicker(item, ColorPickerControl);
                    anyVisible = true;
                }
                else
                {
                    view.gameObject.SetActive(false);
                }
            }

            // A Colorable anywhere under the item also forces the picker on, through Unity's
            // implicit conversion of an object to bool.
            SetColorPickerVisiblity(colorPickerVisible || item.GetComponentInChildren<Colorable>());

            if (checkActivateDetailView)
            {
                if (scalableVisible || variantChooserVisible || boothButtonVisible || colorPickerVisible || anyVisible)
                    ShowItem(currentPreviewItem);
            }
            else
            {
                ShowItem(currentPreviewItem);
            }
        }

        private void SetBoothImportButtonVisibility(bool boothButtonVisibility)
        {
            // BOOTH: display booth import button if item contains a booth
            if (boothButtonVisibility)
            {
                ShowBoothImportButton();
            }
            else
            {
                HideBoothImportButton();
            }
        }

        /// <summary>
        /// Option texts are the variant names, in the same order stored in currentItemVariants. The
        /// current variant is selected by matching item.VariantName without notifying, so
        /// SwapVariant does not run; no match gives FindIndex's -1.
        /// </summary>
        private void UpdateVariantDropdown(Item item, IEnumerable<IAddressableItemPrefab> variants)
        {
            VariantDropdown.options = variants.Select(v => new TMP_Dropdown.OptionData(v.GetVariantName()))
                .ToList();
            currentItemVariants = variants.ToList();
            VariantDropdown.SetValueWithoutNotify(VariantDropdown.options.FindIndex(d => d.text == item.VariantName));
        }

        private void SetModularSizingVisibility(bool visible)
        {
            if (visible)
            {
                ShowModularSizing();
            }
            else
            {
                HideModularSizing();
            }
        }

        private void SetColorPickerVisiblity(bool visible)
        {
            if (visible)
            {
                ShowColorPicker();
            }
            else
            {
                HideColorPicker();
            }
        }

        /// <summary>
        /// Swaps the preview camera's target for an empty copy with the same layer, pose and
        /// parent, and destroys the old target with everything under it. It then instantiates a
        /// copy of the item at the target, turned 180 degrees about Y, and activates and fixes the
        /// table seats. After one frame, it reassigns the target, widens the bounds and takes the
        /// shot.
        /// </summary>
        public async UniTask Make3DMiniPreview(Item item)
        {
            var t = cameras.PreviewCamera.Target;
            GameObject oldTarget = new GameObject()
            {
                layer = t.gameObject.layer,
                name = "Target"
            };
            oldTarget.transform.position = t.transform.position;
            oldTarget.transform.rotation = t.transform.rotation;
            oldTarget.transform.localScale = t.transform.localScale;
            oldTarget.transform.parent = t.transform.parent;
            cameras.PreviewCamera.Target = oldTarget.transform;
            Destroy(t.gameObject);

            //instanciate
            GameObject obj = await item.InstantiateModelCopy();
            obj.transform.position = cameras.PreviewCamera.Target.position;
            obj.transform.localEulerAngles = new Vector3(0, 180, 0);
            //align obj to pivot
            Table table = obj.GetComponentInChildren<Table>();
            if (table != null)
            {
                // Moves the model by the tabletop's offset from the target, so the tabletop sits
                // on the pivot. For example, a tabletop 0.75 above the target lowers the model by
                // 0.75.
                obj.transform.position = obj.transform.position - (table.GetTableTopTransform().position - cameras.PreviewCamera.Target.position);
            }

            //instanciate table seats
            TableSeat[] tableSeats = (await tableSeatVariantController.GetTableSeats());
            foreach (var tableSeat in tableSeats)
            {
                // this is to focus camera on the table
                tableSeat.gameObject.SetActive(true);
                // this is an override because in this case we want the seats to be already visible
                tableSeat.Fix();
            }

            //target camera to items
            await UniTask.Yield();
            cameras.PreviewCamera.Target = oldTarget.transform;     // set target after 1 frame to control bounds precisley after Model-load
            // orthographicSize is half the view height, so multiplying by aspect gives half the
            // width. For example, 5 × 1.6 = 8.
            cameras.PreviewCamera.ApplyBounds(cameras.PreviewCamera.Camera.orthographicSize * cameras.PreviewCamera.Camera.aspect); //expand clicpping pane to fully fit the 3d model
            cameras.PreviewCamera.Shoot();
        }

        /// <summary>
        /// Uses the same target swap as Make3DMiniPreview to destroy the loaded preview model. It
        /// returns early when there is no preview camera or target.
        /// </summary>
        private void DestroyPreviewModels()
        {
            if (cameras.PreviewCamera == null || cameras.PreviewCamera.Target == null)
            {
                return;
            }

            Transform t = cameras.PreviewCamera.Target;

            GameObject oldTarget = new GameObject()
            {
                layer = t.gameObject.layer,
                name = "Target"
            };
            oldTarget.transform.position = t.transform.position;
            oldTarget.transform.rotation = t.transform.rotation;
            oldTarget.transform.localScale = t.transform.localScale;
            oldTarget.transform.parent = t.transform.parent;
            cameras.PreviewCamera.Target = oldTarget.transform;
            Destroy(t.gameObject);
        }

        /// <summary>
        /// Clearing the list makes every bounds check fail until the next Show, so the handlers
        /// stop touching the old item.
        /// </summary>
        public void Hide()
        {
            ItemDetailView.SetActive(false);
            previewItems.Clear();
        }

        /// <summary>
        /// Because of Conditional, calls to Log are compiled only while DEBUG_DETAILITEMVIEW is
        /// defined at the top of the file.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_DETAILITEMVIEW")]
        private static void Log(string msg)
        {
        }
    }
}
