/*
 * Lets the user place items in the scene and edit the selected ones. A ghost copy of the chosen
 * item (the gizmo) follows the cursor and can be placed once, or filled across a dragged box on a
 * grid of downward raycast hits. Changing the category selection spawns or removes the gizmo, and
 * region changes swap the active rule set. CalcMarqueeInfos must run before MarqueeBuild or
 * ExecuteMarqueePlace, because it caches the grid in currMarqueeInfos, which they read. Seat
 * counts, cutlery, variant swaps, deletion and axis alignment act on the selection, and each of
 * these ends with doUndoManager.Push so the edit becomes one undo step.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Main.Galmeno.Application.Model.Behaviour;
using Behaviour;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Cysharp.Threading.Tasks;
using Infrastructure;
using Infrastructure.IModel;
using Infrastructure.Layers;
using JetBrains.Annotations;
using Main.Galmeno.Manager.Region;
using Model;
using Model.Behaviour;
using Model.Behaviour.TableUtilities;
using Model.Items;
using Model.Placement;
using Newtonsoft.Json;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.GalreVik.Cursors;
using Plugins.Spaghetti.GalreVik.UI.Loading;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.YesNoDialogs;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using Plugins.Spaghetti.GalreVik.UI.Systems;
using Plugins.Spaghetti.GalreVik.Util.Attributes;
using Plugins.Spaghetti.GalreVik.Util.Physics;
using Plugins.Spaghetti.GalreVik.Util.Rendering;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Systems;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.RuleSet;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

#endregion

namespace Manager
{
    /// <summary>
    /// Zenject calls Tick every frame through ITickable. The constructor already wires every
    /// subscription, so Initialize has nothing left to do.
    /// </summary>
    [HotkeyListener]
    public class PlacementManager : Infrastructure.ReactiveBindings.Reactor, ITickable, IInitializable
    {
        #region Constructor & Binding

        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();


        [Obsolete("PrefabDatabase is obsolete as all prefabs are now addressables", true)]
        private readonly PrefabDB.PrefabDatabase prefabDatabase;

        private readonly SelectionManager selectionManager;
        /// <summary>
        /// Emits the number of grid positions for the current marquee, whether freshly computed or
        /// repeated from the cache.
        /// </summary>
        private readonly Subject<double> newMarqueeCount = new Subject<double>();
        /// <summary>
        /// Emits true once CalcMarqueeInfos gets past its size checks. Emits false after a build,
        /// an empty blueprint or StopPlacement.
        /// </summary>
        private readonly Subject<bool> marqueeVisible = new Subject<bool>();

        private readonly Actions.ChooseVariantAction chooseVariantAction;
        private readonly LifecycleManager lifecycleManager;
        private readonly NotificationSystem notificationSystem;
        private readonly DoUndoManager doUndoManager;

        /// <summary>
        /// Holds the last fully computed grid. UseOverride, the mouse-distance shortcut,
        /// MarqueeBuild and ExecuteMarqueePlace all read it, so it stays null until the first full
        /// computation.
        /// </summary>
        private MarqueeBlueprint currMarqueeInfos;

        /// <summary>
        /// Rebuilt on every full grid computation and then reordered by SortIntervalOrder, so this
        /// slot holds the interval with the larger spacing.
        /// </summary>
        private IntervalInfo currFirstInterval;
        private IntervalInfo currSecondInterval;

        /// <summary>
        /// Gap added between neighbouring items on world X, with the matching Z field below. The
        /// interval spacing adds Space minus this offset, so the gap after an interval equals the
        /// configured space rather than space plus offset.
        /// </summary>
        public float OffsetBetweenTablesX;
        public float OffsetBetweenTablesZ;

        // wenn beide gesetzt sind, so ist die erste Schleife immer ganz durchzuführen
        public int FirstIntervalX;

        /// <summary>
        /// Every "Y" interval and space field is applied to world Z: the grid's inner loop over z
        /// and the alignment along the z axis both use them.
        /// </summary>
        public int FirstIntervalY;

        // wenn beide gesetzt sind, so ist die erste Schleife immer ganz durchzuführen
        public int SecondIntervalX;

        public int SecondIntervalY;

        // wenn x/y gesetzt sind, dann wird auf X/Y geprüft nach dem Abstand der gesetzt wird, wird dann auch berücksichtigt
        public float SpaceXAfterFirstInterval;

        /// <summary>
        /// Total gap along Z after every FirstIntervalY items. With OffsetBetweenTablesZ 0.5 and a
        /// space of 2, the loop adds an extra 1.5 on top of the normal step.
        /// </summary>
        public float SpaceYAfterFirstInterval;

        public float SpaceXAfterSecondInterval;

        public float SpaceYAfterSecondInterval;

        /// <summary>
        /// Added to every step in the marquee grid and in alignment, so neighbours sit 0.0001
        /// further apart than their bounds plus offset. A positive Gala rule-set value replaces it
        /// inside CalcMarqueeInfos only.
        /// </summary>
        public float CorrectionOffset { get; private set; } = 0.0001f;

        /// <summary>
        /// When nonzero, this field and the Y field can replace FirstIntervalX/Y and shorten the
        /// marquee box; UseOverride decides when. A nonzero value also turns off the mouse-distance
        /// shortcut.
        /// </summary>
        public int FirstIntervalXOverride;
        public int FirstIntervalYOverride;

        /// <summary>
        /// The interval count actually used by the last grid computation. It is reset to
        /// FirstIntervalX/Y at the start of each computation that passes the size checks.
        /// </summary>
        public int CurrUsedIntervalX;
        public int CurrUsedIntervalY;
        /// <summary>
        /// The cursor-following gizmo. It is set only in SpawnGizmo and destroyed in DespawnGizmo.
        /// The field is never cleared, so IsPlacing relies on Unity's null check reporting a
        /// destroyed object as null.
        /// </summary>
        public GameObject ObjectGizmo;
        /// <summary>
        /// RowsY makes the grid use the item's footprint with X and Z exchanged. RowsX and RowsY
        /// pick which override axis applies. Gala allows the rule set's correction offset.
        /// </summary>
        public SeatRuleType CurrentSeatRuleType;

        private readonly PreInstantiatedItem.Factory preInstantiatedItemFactory;
        private readonly DetailViewSystem detailViewSystem;
        private readonly UIInteractingSystem uiInteractingSystem;
        private readonly FollowCursor.Factory followCursorFactory;
        private readonly RoomSystem roomSystem;
        private readonly CountChecker countChecker;

        private Controller.Items.CategorySelectionController categorySelectionController;
        private Controller.Items.ItemController itemController;
        private readonly Controller.Items.TableSeatVariantController tableSeatVariantController;
        private readonly LoadingProgressSystem loadingSystem;
        /// <summary>
        /// Reassigned by ChangePlacementRules on every region change. CalcMarqueeInfos reads its
        /// Gala rules.
        /// </summary>
        public RuleSet activeRuleSet;
        private readonly RegionManager regionManager;
        private readonly RuleSetsContainer ruleSetsContainer;

        private readonly WallMeasurementManager wallMeasurementManager;

        public IObservable<double> OnMarqueeCountChanged => newMarqueeCount;
        public IObservable<bool> OnMarqueeVisible => marqueeVisible;

        /// <summary>
        /// Force-notified after each single PlaceItem, so subscribers see every placement even when
        /// the same item object repeats. The value is null if instantiation gave nothing back.
        /// </summary>
        public ReactiveProperty<Main.Galmeno.Application.Model.Behaviour.Item> ItemPlaced =
            new ReactiveProperty<Main.Galmeno.Application.Model.Behaviour.Item>();

        /// <summary>
        /// These two flags stop repeated SetSeatCountTo calls from stacking identical dialogs. Each
        /// flag is cleared only by its dialog's own button actions.
        /// </summary>
        private bool seatDeletionDialogIsOpen;
        private bool seatCountTooHighDialogIsOpen;
        /// <summary>
        /// Incremented on every despawn. SpawnGizmo captures it before its asynchronous load and
        /// discards the loaded object if it changed, so a slow older load never replaces a newer
        /// selection or revives a removed gizmo.
        /// </summary>
        private int gizmoSpawnVersion;

        /// <summary>
        /// Zenject injects every dependency. Bind runs last because its subscriptions use
        /// categorySelectionController, chooseVariantAction and regionManager, which must already
        /// be assigned.
        /// </summary>
        [Inject]
        private PlacementManager(
            PreInstantiatedItem.Factory preInstantiatedItemFactory,
            DetailViewSystem detailViewSystem,
            CountChecker countChecker,
            RoomSystem roomSystem,
            FollowCursor.Factory followCursorFactory,
            UIInteractingSystem uiInteractingSystem,
            DoUndoManager doUndoManager,
            NotificationSystem notificationSystem,
            LifecycleManager lifecycleManager,
            Actions.ChooseVariantAction chooseVariantAction,
            SelectionManager selectionManager,
            Controller.Items.CategorySelectionController categorySelectionCtrl,
            Controller.Items.ItemController itemCtrl,
            Controller.Items.TableSeatVariantController tableSeatVariantController,
            LoadingProgressSystem loadingSystem,
            RuleSetsContainer rulesContainer,
            RegionManager regionManager,
            WallMeasurementManager wallMeasurementManager
        )
        {
            this.preInstantiatedItemFactory = preInstantiatedItemFactory;
            this.detailViewSystem = detailViewSystem;
            this.countChecker = countChecker;
            this.roomSystem = roomSystem;
            this.followCursorFactory = followCursorFactory;
            this.uiInteractingSystem = uiInteractingSystem;
            this.doUndoManager = doUndoManager;
            this.notificationSystem = notificationSystem;
            this.lifecycleManager = lifecycleManager;
            this.chooseVariantAction = chooseVariantAction;
            this.selectionManager = selectionManager;
            categorySelectionController = categorySelectionCtrl;
            itemController = itemCtrl;
            this.tableSeatVariantController = tableSeatVariantController;
            this.loadingSystem = loadingSystem;
            this.regionManager = regionManager;
            ruleSetsContainer = rulesContainer;
            this.wallMeasurementManager = wallMeasurementManager;

            Bind();
        }

        /// <summary>
        /// A change of selected prefab spawns or removes the gizmo. A chosen variant replaces
        /// matching selected items. Each region change recomputes activeRuleSet.
        /// </summary>
        private void Bind()
        {
            Bind(categorySelectionController.SelectedItemPrefabChanged())
                .To(OnSelectedItemPrefabChanged);

            Bind(chooseVariantAction.OnVariantSelectionChanged)
                .To(async item => { await ReplaceSelectedWithVariant(item); });

            regionManager.OnRegionInfoChange.Subscribe(ChangePlacementRules);
        }

        /// <summary>
        /// A null prefab means the selection was cleared, so the gizmo is removed rather than
        /// spawned.
        /// </summary>
        private void OnSelectedItemPrefabChanged(IAddressableItemPrefab selectedItemPrefab)
        {
            if (selectedItemPrefab == null)
            {
                DespawnGizmo();
                return;
            }

            SpawnGizmo(selectedItemPrefab);
        }

        public void Initialize()
        {
        }

        #endregion

        #region Input Handling

        /// <summary>
        /// Acts only when the Delete key is released, and only when no UI interaction is running
        /// and no UI object holds focus, so Delete pressed inside a focused control leaves the
        /// scene alone.
        /// </summary>
        private void CheckIfDeleteWasPressed()
        {
            if (!SmartKeys.GetUp.Delete)
            {
                return;
            }

            if (!uiInteractingSystem.IsInteracting && EventSystem.current.currentSelectedGameObject == null)
            {
                DeleteSelectedItems();
            }
        }

        /// <summary>
        /// The cancel key is ignored while the loading system reports loading. The delete check
        /// runs every frame regardless.
        /// </summary>
        [HotkeyListener]
        public void Tick()
        {
            if (SmartKeys.GetUp.CancelPlace && !loadingSystem.isLoading)
            {
                StopPlacement();
            }

            CheckIfDeleteWasPressed();
        }

        #endregion

        #region Placement Rules

        /// <summary>
        /// A null info is replaced by one built through CreateRegionInfo, so the rule-set lookup
        /// always receives a region.
        /// </summary>
        private void ChangePlacementRules(GalreVik.Main.Spaghetti.Regioninfo.RegionInfo info)
        {
            if (info == null)
            {
                info = regionManager.CreateRegionInfo(string.Empty);
            }

            activeRuleSet = GetRuleSetForCounty(info.Region);
        }

        /// <summary>
        /// True only when a previous grid exists and the axis-matching override is nonzero and at
        /// least that grid's item count per row (RowsX) or per column (RowsY). With an override of
        /// 4, a last grid of 3 per row gives true and 5 gives false. The first drag never qualifies
        /// because nothing is cached yet.
        /// </summary>
        private bool UseOverride =>
            !(currMarqueeInfos == null) && (CurrentSeatRuleType == SeatRuleType.RowsX && FirstIntervalXOverride != 0 &&
                                            currMarqueeInfos.CountOfItemsPerRow <= FirstIntervalXOverride ||
                                            CurrentSeatRuleType == SeatRuleType.RowsY && FirstIntervalYOverride != 0 &&
                                            currMarqueeInfos.CountOfItemsPerColumn <= FirstIntervalYOverride
            );

        /// <summary>
        /// Searches every country's county rule sets in order, and the first whose region ID
        /// matches wins. Without a match it falls back to the first county of the first country.
        /// </summary>
        private RuleSet GetRuleSetForCounty(ExposedRegionID region)
        {
            foreach (var countries in ruleSetsContainer.RuleSetsCountries)
            {
                foreach (var counties in countries.RuleSetsCounties)
                {
                    if (counties.RegionIDForRuleset == region)
                    {
                        return counties;
                    }
                }
            }

            return ruleSetsContainer.RuleSetsCountries[0].RuleSetsCounties[0];
        }

        #endregion

        #region Placement

        /// <summary>
        /// Takes the dragged world box and returns the adjusted box that MarqueeBuild places into.
        /// It shrinks the box by the item footprint, optionally shortens it for override spacing,
        /// and steps a grid across it. At each grid point it raycasts down and keeps hits where the
        /// gizmo fits. Then it publishes the count and caches a MarqueeBlueprint. The early returns
        /// leave the cache untouched.
        /// </summary>
        public async UniTask<Bounds> CalcMarqueeInfos(Bounds b)
        {
            var xOffset = OffsetBetweenTablesX;
            var zOffset = OffsetBetweenTablesZ;
            var item = ObjectGizmo.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>();
            // The prefab is loaded only to confirm the gizmo's ID resolves. If it does not, the
            // input box comes back unchanged and nothing is published.
            var prefab = await itemController.GetPrefab(item.ID);
            if (prefab == null)
            {
                return b;
            }

            var active = ObjectGizmo.GetComponent<Placeable>();
            // Collision is switched on just long enough to measure the combined bounds of the
            // gizmo's obstacle-layer colliders, then switched off again before the grid test.
            active.EnableCollision();
            var itemBounds =
                EncapsulatingBoxCollider.GetEncapsulatingColliderBounds(ObjectGizmo.gameObject, Mask.Obstacle);
            active.DisableCollision();
            var correctionOffset = CorrectionOffset;
            // RowsY treats the footprint as turned by 90 degrees about Y: a size of (2, 1, 0.8)
            // becomes (0.8, 1, 2).
            if (CurrentSeatRuleType == SeatRuleType.RowsY)
            {
                itemBounds = new Bounds(itemBounds.center,
                    new Vector3(itemBounds.size.z, itemBounds.size.y, itemBounds.size.x));
            }
            else if (CurrentSeatRuleType == SeatRuleType.Gala && activeRuleSet.RulesGala.CorrectionOffset > 0)
            {
                correctionOffset = activeRuleSet.RulesGala.CorrectionOffset;
            }

            // Shrinking by the full footprint keeps every item inside the original box when its
            // centre lies in the new one. A 10-wide box with a 2-wide item becomes 8 wide, so
            // centres run from min+1 to max-1.
            b = new Bounds(b.center, new Vector3(b.size.x - itemBounds.size.x, b.size.y, b.size.z - itemBounds.size.z));
            // A step near zero would make the grid loops effectively endless, so placement stops
            // here.
            if (itemBounds.size.x + xOffset < 0.001f || itemBounds.size.z + zOffset < 0.001f)
            {
                Debug.LogError(
                    "You tried to place an object with a size of 0 and and offset of 0. This means infinite objects. Update your collider size to be at least 1e3f in x and z.");
                return b;
            }

            marqueeVisible.OnNext(true);
            CurrUsedIntervalX = FirstIntervalX;
            CurrUsedIntervalY = FirstIntervalY;
            // The override branches also replace the used interval count, and they trim the box so
            // the extra space is reserved on one side.
            if (UseOverride)
            {
                if (FirstIntervalXOverride != 0 && CurrentSeatRuleType == SeatRuleType.RowsX)
                {
                    CurrUsedIntervalX = FirstIntervalXOverride;
                    // The box is shortened by freeRightSide and its centre moved up by half of
                    // that, so the max edge stays and the min edge moves. For a box from 0 to 10
                    // with a space of 1 and half-width 0.5, freeRightSide is 1.5 and the box
                    // becomes 1.5 to 10.
                    var freeRightSide = SpaceXAfterFirstInterval + itemBounds.extents.x;
                    var shorterBox = (b.extents.x * 2f) - freeRightSide;
                    b = new Bounds(new Vector3(b.center.x + freeRightSide / 2f, b.center.y, b.center.z),
                        new Vector3(shorterBox, b.size.y, b.size.z));
                }
                else if (FirstIntervalYOverride != 0 && CurrentSeatRuleType == SeatRuleType.RowsY)
                {
                    CurrUsedIntervalY = FirstIntervalYOverride;
                    // Same trim as the X case, but along world Z: the max z edge stays and the min
                    // z edge moves up by SpaceYAfterFirstInterval plus half the item depth.
                    var freeRightSide = SpaceYAfterFirstInterval + itemBounds.extents.z;
                    var shorterBox = (b.extents.z * 2f) - freeRightSide;
                    b = new Bounds(new Vector3(b.center.x, b.center.y, b.center.z + freeRightSide / 2f),
                        new Vector3(b.extents.x * 2f, b.extents.y * 2f, shorterBox));
                }
            }
            else if (FirstIntervalXOverride != 0 && currMarqueeInfos != null)
            {
                // An override is set but does not apply, so the box is narrowed equally on both
                // sides by space plus half the item width. A 10-wide box with a space of 1 and
                // half-width 0.5 becomes 7 wide around the same centre.
                CurrUsedIntervalX = FirstIntervalX;
                var shorterBox = (b.extents.x * 2f) -
                                 ((SpaceXAfterFirstInterval * 2f) + (itemBounds.extents.x * 2f));
                b = new Bounds(b.center, new Vector3(shorterBox, b.extents.y * 2f, b.extents.z * 2f));
            }
            else if (FirstIntervalYOverride != 0 && currMarqueeInfos != null)
            {
                CurrUsedIntervalY = FirstIntervalY;
                var shorterBox = (b.extents.z * 2f) -
                                 ((SpaceYAfterFirstInterval * 2f) + (itemBounds.extents.z * 2f));
                b = new Bounds(b.center, new Vector3(b.extents.x * 2f, b.extents.y * 2f, shorterBox));
            }

            // Each step is item size plus gap plus correction. A width of 1.2 with an offset of
            // 0.3 gives 1.5001.
            var intervalX = (double)itemBounds.size.x + xOffset + correctionOffset;
            var intervalY = (double)itemBounds.size.z + zOffset + correctionOffset;

            // If a grid is cached, no overrides are set, and Input.mousePosition has moved less
            // than intervalX - xOffset from the position stored in that grid, the cached count is
            // re-emitted without recomputing. The stored position only changes on a full
            // computation.
            if (currMarqueeInfos != null && FirstIntervalXOverride <= 0 && FirstIntervalYOverride <= 0 &&
                Vector3.Distance(currMarqueeInfos.MousePos, Input.mousePosition) < intervalX - xOffset)
            {
                newMarqueeCount.OnNext(currMarqueeInfos.Count);
                return b;
            }

            // The two intervals are rebuilt from the current settings on each full computation, so
            // edits to the public fields take effect on the next drag.
            currFirstInterval = new IntervalInfo(CurrUsedIntervalX, CurrUsedIntervalY, SpaceXAfterFirstInterval,
                SpaceYAfterFirstInterval);
            currSecondInterval = new IntervalInfo(SecondIntervalX, SecondIntervalY, SpaceXAfterSecondInterval,
                SpaceYAfterSecondInterval);

            // xCounter and xAll rise together and never reset, so they always hold the same column
            // index. yCounter and yAll reset together after each column. emptySpacesOnY grows only
            // during the first column, so it ends up as the number of z steps per column.
            var yCounter = 0;
            var yAll = 0;
            var xCounter = 0;
            var xAll = 0;
            var rowCounter = 0;
            var emptySpacesOnX = 0;
            var emptySpacesOnY = 0;

            SortIntervalOrder(ref currFirstInterval, ref currSecondInterval);

            var surfaces = new List<Surface>();
            // Bumping x1 inside the loop shifts this column and all later ones. The first interval
            // wins when both intervals divide the index. With a step of 1.5, interval 3, space 2,
            // offset 0.5 and width 1, centres run 0, 1.5, 3.0, 6.0, leaving an edge gap of 2.0
            // after the third item.
            for (var x1 = b.min.x; x1 <= b.max.x; x1 += (float)intervalX)
            {
                if (currFirstInterval.IntervX > 0 && xAll != 0 &&
                    (xAll % currFirstInterval.IntervX).Equals(0))
                {
                    x1 += currFirstInterval.SpaceX - xOffset;
                }
                else if (currSecondInterval.IntervX > 0 && xCounter != 0 &&
                         (xCounter % currSecondInterval.IntervX).Equals(0))
                {
                    x1 += currSecondInterval.SpaceX - xOffset;
                }

                // Uses the same spacing scheme along z. Both y counters reset per column, so the
                // first and second checks here see the same index.
                for (var z1 = b.min.z; z1 <= b.max.z; z1 += (float)intervalY)
                {
                    if (currFirstInterval.IntervY > 0 && yCounter != 0 &&
                        (yCounter % currFirstInterval.IntervY).Equals(0))
                    {
                        z1 += currFirstInterval.SpaceY - zOffset;
                    }
                    else if (currSecondInterval.IntervY > 0 && yAll != 0 &&
                             (yAll % currSecondInterval.IntervY).Equals(0))
                    {
                        z1 += currSecondInterval.SpaceY - zOffset;
                    }

                    // Each ray starts at the box's top y and searches up to 1000 units down.
                    var surface = Surface.Raycast(new Vector3(x1, b.max.y, z1), Vector3.down, 1000);

                    // Rejected points still advance every counter, so the interval pattern stays
                    // aligned to the grid even where items are skipped.
                    if (surface.AllowsPlacementOf(active) && !active.WouldCollideAt(surface.Hit.point))
                    {
                        surfaces.Add(surface);
                    }

                    yCounter += 1;
                    yAll += 1;
                    // Only the first column is counted, because xCounter is 0 for that column
                    // alone.
                    if (xCounter <= 0)
                    {
                        emptySpacesOnY++;
                    }
                }

                yCounter = 0;
                yAll = 0;
                xAll += 1;
                xCounter += 1;
                rowCounter += 1;
            }

            // The published count covers only the accepted points, not every grid point.
            newMarqueeCount.OnNext(surfaces.Count);

            // The stored mouse position drives the next call's shortcut, and the surfaces array is
            // exactly what ExecuteMarqueePlace instantiates.
            currMarqueeInfos = new MarqueeBlueprint(active, intervalX, intervalY,
                surfaces.Count,
                Input.mousePosition, rowCounter, emptySpacesOnY, surfaces.ToArray());
            return b;
        }

        /// <summary>
        /// The pair is swapped when the second interval has more space on either axis, so the slot
        /// that the grid loop checks first holds the larger spacing. Ties keep their order, and the
        /// swap moves counts and spaces together.
        /// </summary>
        private void SortIntervalOrder(ref IntervalInfo i1, ref IntervalInfo i2)
        {
            var temp = i1;

            if (i2.SpaceX > i1.SpaceX || i2.SpaceY > i1.SpaceY)
            {
                i1 = i2;
                i2 = temp;
            }
        }


        /// <summary>
        /// Recomputes the grid so the cache matches the final box. Above 100 positions a yes/no
        /// dialog runs placement only on yes; its no action is null. The marquee is hidden as soon
        /// as placement is scheduled or the dialog is shown.
        /// </summary>
        public async void MarqueeBuild(Bounds b)
        {
            var marqueeInfos = await CalcMarqueeInfos(b);
            b = marqueeInfos;
            // Reads the blueprint that CalcMarqueeInfos just cached, so on the shortcut path this
            // is the earlier cached count.
            if (currMarqueeInfos.Count > 100)
            {
                notificationSystem.CreateDialog(YesNoDialogs.PlaceHighObjectCount(() =>
                    ExecuteMarqueePlace(b.min.x, b.max.x, b.min.z, b.max.z, b.max.y), null));
            }
            else
            {
                ExecuteMarqueePlace(b.min.x, b.max.x, b.min.z, b.max.z, b.max.y);
            }

            marqueeVisible.OnNext(false);
        }

        /// <summary>
        /// Creates one pre-instantiated item per cached surface at the hit point, using the gizmo's
        /// rotation. It starts every instantiation before awaiting any of them, then reparents
        /// results on stackable surfaces. A single undo step covers the whole batch.
        /// </summary>
        private async UniTask ExecuteMarqueePlace(double xFrom, double xTo, double zFrom, double zTo, double y)
        {
            if (currMarqueeInfos.Placeable == null)
            {
                marqueeVisible.OnNext(false);
                return;
            }

            // Each surface travels with its own task in the tuple, and UniTask.WhenAll returns
            // results in input order, so items[i] belongs to instantiationTasks[i].
            var surfaces = currMarqueeInfos.Surfaces;
            var instantiationTasks = new List<Tuple<Surface, UniTask<Main.Galmeno.Application.Model.Behaviour.Item>>>();

            foreach (var surface in surfaces)
            {
                var preInstantiatedItem = preInstantiatedItemFactory.Create(
                    ObjectGizmo.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>(),
                    surface,
                    surface.Hit.point,
                    ObjectGizmo.transform.rotation
                );

                // Add the Post-instantiate task to the list
                instantiationTasks.Add(new Tuple<Surface, UniTask<Main.Galmeno.Application.Model.Behaviour.Item>>(
                    surface,
                    preInstantiatedItem.InstantiatedItem()
                ));
            }

            // Wait for all instantiation tasks to complete
            var items = await UniTask.WhenAll(instantiationTasks.Select(t => t.Item2));
            // A null result from instantiation is skipped, so that surface simply gets no parent
            // link.
            for (var i = 0; i < instantiationTasks.Count; i++)
            {
                var surface = instantiationTasks[i].Item1;
                var item = items[i];
                if (surface.IsStackable && item != null)
                {
                    ParentTo(surface, item);
                }
            }

            // Dequeuing, the seat-count check and the undo push happen only after every item of
            // the batch exists.
            loadingSystem.ForceDequeueAll();
            countChecker.CheckSeatCountAgainstPax();
            doUndoManager.Push();
        }

        #region Item Placement

        /// <summary>
        /// Places one item at a world position from the gizmo's Item data and rotation. Every
        /// failed check only logs and returns, so no undo step or ItemPlaced notification is
        /// emitted. The seat check runs after the item exists and before parenting.
        /// </summary>
        public async UniTask PlaceItem(Vector3 position)
        {
            if (ObjectGizmo == null)
            {
                Debug.LogError("Object Gizmo is null and can't be placed");
                return;
            }

            var placeable = ObjectGizmo.GetComponent<Placeable>();
            if (placeable == null)
            {
                Debug.LogError("Placeable is null and can't be placed");
                return;
            }

            // The surface is looked up at the exact position, and the item is later created at
            // that same position.
            var surface = Surface.At(position);

            if (!CanBePlaced(surface, placeable))
            {
                Debug.LogError("Object can not be placed because of surface problem");
                return;
            }

            if (!placeable && !SmartKeys.Modifier.DisableCollision)
            {
                Debug.LogError("Object can not be placed because of collision");
                return;
            }

            var preInstantiatedItem = preInstantiatedItemFactory.Create(
                ObjectGizmo.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>(),
                surface,
                position,
                ObjectGizmo.transform.rotation
            );

            var item = await preInstantiatedItem.InstantiatedItem();

            countChecker.CheckSeatCountAgainstPax();
            if (surface.IsStackable && item != null)
            {
                ParentTo(surface, item);
            }

            doUndoManager.Push();

            ItemPlaced.SetValueAndForceNotify(item);
        }

        /// <summary>
        /// Holding the DisableCollision modifier bypasses the position check completely. Otherwise
        /// the answer is the placeable's own validity test for that surface. PlaceItem and
        /// AlignSelectedItemsOnAxis both rely on this.
        /// </summary>
        public bool CanBePlaced(Surface surface, Placeable placeable)
        {
            if (
                !placeable.PositionIsValid(surface) &&
                !SmartKeys.Modifier.DisableCollision)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parenting to the stackable object makes the item follow it when it is moved.
        /// Non-stackable surfaces leave the hierarchy as it is.
        /// </summary>
        public void ParentTo(Surface surface, Main.Galmeno.Application.Model.Behaviour.Item itemToCheck)
        {
            if (surface.IsStackable)
            {
                itemToCheck.transform.parent = surface.Stackable.transform;
            }
        }

        /// <summary>
        /// Acts only on items that are in the list, are selected, and carry SpawnCutlery. Turning
        /// cutlery off despawns as many pieces as the table currently holds. Iteration runs over a
        /// copy of the list.
        /// </summary>
        public void SwitchCutlery(bool isOn, List<Main.Galmeno.Application.Model.Behaviour.Item> items)
        {
            foreach (var item in items.ToArray())
            {
                if (selectionManager.SelectedItems().Contains(item) &&
                    item.GetComponent<SpawnCutlery>() != null
                   )
                {
                    var spawner = item.GetComponent<SpawnCutlery>();
                    var table = item.GetComponent<Table>();
                    // An item with a spawner but no Table ends the whole call, so items after it
                    // in the list are left unchanged.
                    if (spawner == null || table == null)
                    {
                        return;
                    }

                    table.HasCutlery = isOn;
                    if (isOn)
                    {
                        spawner.TryRespawn();
                    }
                    else
                    {
                        spawner.Despawn(table.Cutlery.Count);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets every selected seat-spawning table to count seats of the currently selected seat
        /// variant. It first loads that variant's prefab, and returns early if the selection,
        /// prefab or TableSeat is missing. Tables are processed one at a time, awaiting each spawn.
        /// Afterwards the detail view refreshes and one undo step is pushed, even when the loop
        /// stopped early.
        /// </summary>
        [ItemCanBeNull]
        public async UniTask SetSeatCountTo(int count)
        {
            var spawners = selectionManager.SelectedItems()
                .Select(item => item.GetComponent<SpawnTableSeats>())
                .Where(spawner => spawner != null);
            // The Select/Where query is turned into an array once, so it does not re-run against
            // the selection each time it is enumerated.
            var tableSeatSpawners = spawners as SpawnTableSeats[] ?? spawners.ToArray();

            var selectedSeatPrefab = tableSeatVariantController.GetSelectedSeat();
            if (selectedSeatPrefab == null)
            {
                Debug.LogError("Missing seat selection:null");
                return;
            }

            var iItem = await itemController.GetPrefab(selectedSeatPrefab.GetUniqueId());
            if (iItem == null)
            {
                Debug.LogError("Failed to load prefab:null");
                return;
            }

            var gameObject = iItem.GetGameObject();
            var seatPrefab = gameObject.GetComponent<TableSeat>();
            if (seatPrefab == null)
            {
                Debug.LogError(
                    $"Unable to SetSeatCount because no TableSeat prefab for id:{selectedSeatPrefab.GetUniqueId()}");
                return;
            }

            var seatsToInactivate = new List<TableSeat>();
            foreach (var spawner in tableSeatSpawners)
            {
                // Rectangular spawners check whether the requested count fits their side before
                // any seats change.
                if (spawner is SpawnSeatsRectangular rectSpawner)
                {
                    if (!rectSpawner.CheckSide(rectSpawner.side, count, seatPrefab))
                    {
                        // A side that cannot hold the count stops the loop, so this table and all
                        // later ones keep their seats. The error dialog is shown only if none is
                        // already open.
                        if (seatCountTooHighDialogIsOpen)
                        {
                            break;
                        }
                        else
                        {
                            notificationSystem.CreateDialog(
                                new ConfirmationDialogInfo
                                {
                                    Title = "Fehler in Anzahl",
                                    Message = "Die gewünschte Anzahl an Stühlen ist zu hoch für diese Seite.",
                                    ConfirmationAction = () => seatCountTooHighDialogIsOpen = false
                                }
                            );

                            seatCountTooHighDialogIsOpen = true;
                            break;
                        }
                    }
                }

                // A table with 4 seats and a count of 6 with one free slot spawns 1. A count of 2
                // removes 2. A count of 4 only rearranges.
                var diff = count - spawner.Table.Seats.Count;

                if (diff > 0)
                {
                    await spawner.SpawnSeats(seatPrefab, Mathf.Min(diff, spawner.FreeSlots()), false,
                        detailViewSystem.ItemViewUISystem.CutleryToggle.isOn);
                }
                else if (diff < 0)
                {
                    spawner.RemoveSeats(Mathf.Min(spawner.Table.Seats.Count, Mathf.Abs(diff)));
                }

                // Rearranging, the collider update and reactivating every seat all happen even
                // when diff is 0.
                spawner.RearrangeSeats();
                spawner.Table.Placeable.UpdateCollider();
                spawner.Table.Seats.ForEach(t => t.gameObject.SetActive(true));

                // Seats the rectangular spawner reports after rearranging are collected across all
                // tables for a single dialog.
                if (spawner is SpawnSeatsRectangular rectSpawner2)
                {
                    seatsToInactivate.AddRange(rectSpawner2.CheckRearrangement());
                }

                if (detailViewSystem.ItemViewUISystem.CutleryToggle.isOn)
                {
                    spawner.Table.CutlerySpawner.TryRespawn();
                }
            }

            // Yes detaches and destroys the collected seats. Both yes and no clear the flag, so
            // the next call can ask again.
            if (seatsToInactivate.Count > 0 && !seatDeletionDialogIsOpen)
            {
                notificationSystem.CreateDialog(
                    new YesNoDialogInfo
                    {
                        Title = "Stuhlplatzierung",
                        Message =
                            "Mindestens ein Stuhl kann wegen Überlappung mit anderen Objekten nicht platziert werden. Diese löschen?",
                        YesAction = () =>
                        {
                            DeleteCollidingSeats(seatsToInactivate);
                            seatDeletionDialogIsOpen = false;
                        },
                        NoAction = () => seatDeletionDialogIsOpen = false
                    }
                );

                seatDeletionDialogIsOpen = true;
            }

            detailViewSystem.Refresh();
            doUndoManager.Push();
        }

        /// <summary>
        /// Each seat is detached from its table before the lifecycle manager destroys it.
        /// </summary>
        private void DeleteCollidingSeats(List<TableSeat> seats)
        {
            foreach (var seat in seats)
            {
                seat.Detach(false);
                lifecycleManager.Destroy(seat.gameObject);
            }
        }

        /// <summary>
        /// For every selected table, replaces each seat whose Item ID differs from the variant's.
        /// Seats are replaced one after another with awaits, over copies of the selection and seat
        /// lists, because replacement changes table.Seats. Non-table selections are skipped, and
        /// one undo step is pushed at the end.
        /// </summary>
        public async void ReplaceSelectedSeatsWithVariant(TableSeat variant)
        {
            foreach (var item in selectionManager.SelectedItems().ToArray())
            {
                var prefab = variant.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>();
                var table = item.GetComponent<Table>();
                if (table == null)
                {
                    continue;
                }

                foreach (var seat in table.Seats.ToArray())
                {
                    if (seat.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>().ID == prefab.ID)
                    {
                        continue;
                    }

                    await Replace(seat, prefab);
                }
            }

            doUndoManager.Push();
        }

        /// <summary>
        /// Only selected items in the blueprint's variant group with a different ID are replaced.
        /// Items are dispatched to the table, seat or generic Replace overload. An undo step is
        /// pushed even when nothing matched.
        /// </summary>
        public async UniTask ReplaceSelectedWithVariant(Main.Galmeno.Application.Model.Behaviour.Item blueprint)
        {
            // Table and generic replacements overwrite this, while a seat replacement sets it only
            // while it is still null. The detail view therefore shows the last table or generic
            // result, or else the first seat result.
            Main.Galmeno.Application.Model.Behaviour.Item last = null;
            foreach (var item in selectionManager.SelectedItems().ToArray())
            {
                if (!item.VariantGroup.Equals(blueprint.VariantGroup) || item.ID == blueprint.ID)
                {
                    continue;
                }

                var table = item.GetComponent<Table>();
                if (table != null)
                {
                    last = await Replace(table, blueprint);
                    continue;
                }

                var seat = item.GetComponent<TableSeat>();
                if (seat != null)
                {
                    var replaced = await Replace(seat, blueprint);
                    if (last == null)
                    {
                        last = replaced;
                    }

                    continue;
                }

                last = await Replace(item, blueprint);
            }

            if (last != null)
            {
                detailViewSystem.Show(last);
            }

            doUndoManager.Push();
        }

        /// <summary>
        /// Creates the blueprint item and gives it the old table's position, rotation, scale and
        /// parent. If the new item has a Table, old seats and cutlery move onto it up to its
        /// spawners' limits and the rest are destroyed. Selection carries over before the old
        /// object is destroyed.
        /// </summary>
        private async UniTask<Main.Galmeno.Application.Model.Behaviour.Item> Replace(Table instance,
            Main.Galmeno.Application.Model.Behaviour.Item blueprint)
        {
            var item = await lifecycleManager.Create(blueprint.ID);
            var table = item.GetComponent<Table>();

            // transform
            var itemT = item.transform;
            var instanceT = instance.transform;
            itemT.position = instanceT.position;
            itemT.rotation = instanceT.rotation;
            itemT.localScale = instanceT.localScale;
            itemT.parent = instanceT.parent;

            if (table != null)
            {
                // seats
                var seatsIn = instance.Seats.ToArray();
                // With 8 old seats and a new maximum of 6, the first 6 are attached to the new
                // table and the remaining 2 are destroyed by the next loop.
                var i = Mathf.Min(seatsIn.Length, table.TableSpawner.MaxCount());
                var seatsInd = 0;
                for (; seatsInd < i; seatsInd++)
                {
                    seatsIn[seatsInd].Attach(table);
                }

                for (; seatsInd <= seatsIn.Length - 1; seatsInd++)
                {
                    lifecycleManager.Destroy(seatsIn[seatsInd].GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>());
                }

                // cutlery
                var cutleryIn = instance.Cutlery.ToArray();
                // A new table without a cutlery spawner gets a limit of 0, so every old cutlery
                // piece is destroyed.
                i = table.CutlerySpawner == null ? 0 : Mathf.Min(cutleryIn.Length, table.CutlerySpawner.MaxCount());
                var cutlery = 0;
                for (; cutlery < i; cutlery++)
                {
                    cutleryIn[cutlery].Attach(table);
                }

                for (; cutlery <= cutleryIn.Length - 1; cutlery++)
                {
                    lifecycleManager.Destroy(cutleryIn[cutlery].GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>());
                }

                table.UpdateIcon();
                table.Placeable.UpdateCollider();
            }

            // selection
            if (selectionManager.IsSelected(instance.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>()))
            {
                selectionManager.Select(item, true);
            }

            lifecycleManager.Destroy(instance.gameObject);
            return item;
        }

        /// <summary>
        /// Returns the new seat's table Item when the seat is attached, so the caller's detail view
        /// opens on the table rather than on the seat.
        /// </summary>
        private async UniTask<Main.Galmeno.Application.Model.Behaviour.Item> Replace(TableSeat oldSeat,
            Main.Galmeno.Application.Model.Behaviour.Item blueprint)
        {
            var variant = blueprint.GetComponent<TableSeat>() != null;
            var oldItem = oldSeat.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>();
            TableSeat newTableSeat;
            // A blueprint that is not a seat turns this seat into a free-standing item. It is
            // detached first, and the old table's collider is refreshed.
            if (!variant)
            {
                var table = oldSeat.Table;
                oldSeat.Detach(true);
                if (table != null)
                {
                    table.Placeable.UpdateCollider();
                }

                return await Replace(oldItem, blueprint);
            }

            // The new seat is attached to the old seat's table before the old seat is detached. A
            // seat with no table instead copies the old position and rotation.
            var newItem = await lifecycleManager.Create(blueprint.ID);
            newTableSeat = newItem.GetComponent<TableSeat>();
            if (oldSeat.Table != null)
            {
                var table = oldSeat.Table;
                newTableSeat.Attach(table);
                oldSeat.Detach(true);
                table.Placeable.UpdateCollider();
            }
            else
            {
                newTableSeat.transform.position = oldSeat.transform.position;
                newTableSeat.transform.rotation = oldSeat.transform.rotation;
            }

            if (selectionManager.IsSelected(oldItem))
            {
                selectionManager.Select(newTableSeat.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>(), true);
            }

            lifecycleManager.Destroy(oldSeat.gameObject);
            return newTableSeat.Table != null
                ? newTableSeat.Table.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>()
                : newTableSeat.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>();
        }

        /// <summary>
        /// Copies position, rotation, scale and parent onto the new item and carries selection over
        /// before the old item is destroyed.
        /// </summary>
        private async UniTask<Main.Galmeno.Application.Model.Behaviour.Item> Replace(Main.Galmeno.Application.Model.Behaviour.Item instance,
            Main.Galmeno.Application.Model.Behaviour.Item blueprint)
        {
            // lifecycle
            var item = await lifecycleManager.Create(blueprint.ID);

            // transform
            var itemT = item.transform;
            var instanceT = instance.transform;
            itemT.position = instanceT.position;
            itemT.rotation = instanceT.rotation;
            itemT.localScale = instanceT.localScale;
            itemT.parent = instanceT.parent;

            // selection
            if (selectionManager.IsSelected(instance))
            {
                selectionManager.Select(item, true);
            }

            lifecycleManager.Destroy(instance);
            return item;
        }

        #endregion

        #region Private

        /// <summary>
        /// Iterates a copy of the selection, so destruction cannot disturb the loop. Null entries
        /// and items marked Indestructible are skipped. An undo step is pushed even if nothing was
        /// deleted.
        /// </summary>
        private void DeleteSelectedItems()
        {
            foreach (var item in selectionManager.SelectedItems().ToArray())
            {
                if (item == null || item.GetComponent<Indestructible>() != null)
                {
                    continue;
                }

                lifecycleManager.Destroy(item);
            }

            doUndoManager.Push();
        }
        #endregion

        /// <summary>
        /// Clears the category selection, hides the marquee and removes the gizmo. Calling
        /// DespawnGizmo again does no harm beyond bumping gizmoSpawnVersion, which also cancels any
        /// gizmo load still in flight.
        /// </summary>
        public void StopPlacement()
        {
            categorySelectionController.SetItemPrefab(null);
            marqueeVisible.OnNext(false);
            DespawnGizmo();
        }

        /// <summary>
        /// HideGizmo and ShowGizmo toggle only the first renderer found in the gizmo's hierarchy.
        /// </summary>
        public void HideGizmo()
        {
            if (IsPlacing)
            {
                ObjectGizmo.GetComponentInChildren<Renderer>().enabled = false;
            }
        }

        public void ShowGizmo()
        {
            if (IsPlacing)
            {
                ObjectGizmo.GetComponentInChildren<Renderer>().enabled = true;
            }
        }

        public bool IsPlacing => ObjectGizmo != null;

        /// <summary>
        /// The version is bumped even when no gizmo exists, so a pending SpawnGizmo load is
        /// discarded.
        /// </summary>
        public void DespawnGizmo()
        {
            gizmoSpawnVersion++;
            if (ObjectGizmo != null)
            {
                UnityEngine.Object.Destroy(ObjectGizmo);
                wallMeasurementManager.PlacingObject = null;
            }
        }

        /// <summary>
        /// Does nothing when the gizmo already shows the same item ID. Otherwise it clears the
        /// selection, removes the old gizmo and loads the new item asynchronously. After loading it
        /// sets up layers, cursor following, light-probe mode and wall measurement.
        /// </summary>
        public async void SpawnGizmo(IAddressableItemPrefab selectedItemPrefab)
        {
            if (selectedItemPrefab == null)
            {
                return;
            }

            if (ObjectGizmo != null &&
                ObjectGizmo.GetComponent<Main.Galmeno.Application.Model.Behaviour.Item>().ID.Equals(selectedItemPrefab.GetUniqueId())
               )
            {
                return;
            }

            selectionManager.DeselectAll();
            DespawnGizmo();
            // Captured after DespawnGizmo has incremented the counter, so any later despawn or
            // spawn during the await makes this load stale.
            var spawnVersion = gizmoSpawnVersion;

            var iItem = await itemController.Instantiate(selectedItemPrefab.GetUniqueId());
            if (iItem == null)
            {
                Debug.LogError("Failed to instantiate item");
                return;
            }

            // A stale load is destroyed right away instead of becoming the gizmo.
            if (spawnVersion != gizmoSpawnVersion)
            {
                UnityEngine.Object.Destroy(iItem.GetGameObject());
                return;
            }

            ObjectGizmo = iItem.GetGameObject();
            ObjectGizmo.transform.position = Vector3.zero;
            ObjectGizmo.transform.rotation = Quaternion.identity;

            var source = ObjectGizmo.GetComponent<Source>();
            if (source != null)
            {
                // DestroyImmediate removes the component at once rather than at the end of the
                // frame.
                UnityEngine.Object.DestroyImmediate(source);
            }

            ObjectGizmo.name = "PlacementGizmo";
            var icon = ObjectGizmo.GetComponentInChildren<ItemTopdownIcon>();
            if (icon != null)
            {
                // The icon goes to layer 10. Without an icon every object goes to layer 16. With
                // an icon, objects with a MeshRenderer get layer 8 and the rest get 16.
                icon.gameObject.layer = 10;
            }

            foreach (var child in ObjectGizmo.DescendantsAndSelf())
            {
                if (icon != null && child == icon.gameObject)
                {
                    continue;
                }

                if (icon == null)
                {
                    child.layer = 16;
                }
                else if (child.GetComponent<MeshRenderer>() != null)
                {
                    child.layer = 8;
                }
                else
                {
                    child.layer = 16;
                }
            }

            // Box rooms turn light-probe use off for the gizmo, while other rooms and having no
            // room use blend probes.
            followCursorFactory.Create(ObjectGizmo);
            if (roomSystem.HasRoom && roomSystem.Room.GetComponent<BoxRoom>() != null)
            {
                RendererUtil.SetProbeUsageToOff(ObjectGizmo);
            }
            else
            {
                RendererUtil.SetProbeUsageToBlendProbes(ObjectGizmo);
            }

            wallMeasurementManager.PlacingObject = ObjectGizmo;
        }

        #region Public Methods

        /// <summary>
        /// Snaps the selected items into a spaced row along z or x. They are sorted by that
        /// coordinate and grouped within a tolerance, and each group fills one slot starting at the
        /// first group's coordinate. After one frame every new position is checked, and a single
        /// failure restores all items. One undo step is pushed either way.
        /// </summary>
        public async void AlignSelectedItemsOnAxis(bool zAxis)
        {
            var selectedItems = selectionManager.SelectedItems().ToList();
            var undoTuples =
                new Dictionary<Tuple<Vector3, Vector3>, Main.Galmeno.Application.Model.Behaviour.Item>();

            // If any selected item is a table, seats are left out of the alignment.
            var containsTable = false;
            foreach (var i in selectedItems)
            {
                if (i.GetComponent<Table>())
                {
                    containsTable = true;
                    break;
                }
            }

            // A separate copy is sorted and filtered, leaving selectedItems as read.
            var itemsEnumerable = selectedItems.ToList();

            if (containsTable)
            {
                itemsEnumerable.RemoveAll(i => i.GetComponent<TableSeat>());
            }

            if (zAxis)
            {
                itemsEnumerable.Sort((i1, i2) =>
                    i1.transform.position.z.CompareTo(i2.transform.position.z));
                // Items whose coordinates fall within 0.0001 of a group's key land in the same
                // group and share one slot.
                var itemsGroupedByPosition = itemsEnumerable
                    .GroupBy(i => i.transform.position.z, new ToleranceEqualityComparer());
                IterateItemsAndAlign(itemsEnumerable, itemsGroupedByPosition);
            }
            else
            {
                itemsEnumerable.Sort((i1, i2) =>
                    i1.transform.position.x.CompareTo(i2.transform.position.x));
                var itemsGroupedByPosition = itemsEnumerable
                    .GroupBy(i => i.transform.position.x, new ToleranceEqualityComparer());
                IterateItemsAndAlign(itemsEnumerable, itemsGroupedByPosition);
            }

            void IterateItemsAndAlign(List<Main.Galmeno.Application.Model.Behaviour.Item> itemsEnumerable,
                IEnumerable<IGrouping<float, Main.Galmeno.Application.Model.Behaviour.Item>> itemsGroupedByPosition)
            {
                // With zero or one item nothing moves, but the frame wait and undo push still
                // follow.
                if (itemsEnumerable.Count <= 1)
                {
                    return;
                }

                // The first group's first item is the anchor, and every slot is measured from its
                // coordinate.
                var firstItemInAlignment =
                    itemsGroupedByPosition.ElementAt(0)
                        .FirstOrDefault();
                var countInGroup = 0;
                var countSpace = 0f;
                var countSpace2 = 0f;
                var correctionOffset = CorrectionOffset;
                foreach (var group in itemsGroupedByPosition)
                {
                    var itemInGroup = group.FirstOrDefault();
                    Bounds b;
                    // Tables are measured by the first collider in the group's first item. Other
                    // items use their combined obstacle bounds.
                    if (containsTable)
                    {
                        b = itemInGroup!.GetComponentInChildren<Collider>().bounds;
                    }
                    else
                    {
                        b = EncapsulatingBoxCollider.GetEncapsulatingColliderBounds(
                            itemInGroup!.gameObject,
                            Mask.Obstacle);
                    }

                    float nextPositionInLine;

                    if (zAxis)
                    {
                        // Extra space accumulates independently for both intervals, so both apply
                        // at common multiples. With a first interval of 2, size 1, offset 0.5 and
                        // space 2, slots land at 0, 1.5, 4.5 and 6.0.
                        if (countInGroup > 0 && FirstIntervalY > 0 &&
                            countInGroup % FirstIntervalY == 0)
                        {
                            countSpace += SpaceYAfterFirstInterval - OffsetBetweenTablesZ;
                        }

                        if (countInGroup > 0 && SecondIntervalY > 0 &&
                            countInGroup % SecondIntervalY == 0)
                        {
                            countSpace2 += SpaceYAfterSecondInterval - OffsetBetweenTablesZ;
                        }

                        // Slot n is n times this group's own size plus offset. With sizes of 1 and
                        // an offset of 0.5, slots land at 0, 1.5, 3.0 before extra spacing.
                        var tableSort = b.size.z + OffsetBetweenTablesZ + correctionOffset;
                        nextPositionInLine = firstItemInAlignment!.transform.position.z +
                                             (countInGroup * tableSort) +
                                             countSpace + countSpace2;
                    }
                    else
                    {
                        if (countInGroup > 0 && FirstIntervalX > 0 &&
                            countInGroup % FirstIntervalX == 0)
                        {
                            countSpace += SpaceXAfterFirstInterval - OffsetBetweenTablesX;
                        }

                        if (countInGroup > 0 && SecondIntervalX > 0 &&
                            countInGroup % SecondIntervalX == 0)
                        {
                            countSpace2 += SpaceXAfterSecondInterval - OffsetBetweenTablesX;
                        }

                        var tableSort = b.size.x + OffsetBetweenTablesX + correctionOffset;
                        nextPositionInLine = firstItemInAlignment!.transform.position.x +
                                             (countInGroup * tableSort) +
                                             countSpace + countSpace2;
                    }

                    foreach (var item in group)
                    {
                        Vector3 alignPosition;
                        var tmpPos = item.transform.position;
                        if (zAxis)
                        {
                            alignPosition = new Vector3(tmpPos.x, tmpPos.y, nextPositionInLine);
                        }
                        else
                        {
                            alignPosition = new Vector3(nextPositionInLine, tmpPos.y, tmpPos.z);
                        }

                        // Each entry keeps the new and old position, so a failed check can put
                        // every item back.
                        undoTuples.Add(
                            new Tuple<Vector3, Vector3>(alignPosition, item.transform.position),
                            item);
                        item.transform.position = alignPosition;
                    }

                    countInGroup += 1;
                }
            }

            // NextFrame must be used as SetValueAnyway() would be ignored otherwise.
            await Observable.NextFrame();

            // The check stops at the first failure, because one failure is enough to undo the
            // whole alignment.
            var anyNotPlaceable = false;
            foreach (var tuple in undoTuples.Keys)
            {
                if (!CanBePlaced(Surface.At(tuple.Item1),
                        undoTuples[tuple].GetComponent<Placeable>()))
                {
                    anyNotPlaceable = true;
                    Debug.LogError("Object can not be placed because of surface problem");
                    break;
                }
            }

            // Items are restored only after every item has moved, so the undo push below records
            // either the full alignment or the original layout.
            if (anyNotPlaceable)
            {
                foreach (var tuple in undoTuples.Keys)
                {
                    undoTuples[tuple].transform.position = tuple.Item2;
                }
            }

            doUndoManager.Push();
        }

        /// <summary>
        /// Treats floats as equal within a tolerance for GroupBy.
        /// </summary>
        public class ToleranceEqualityComparer : IEqualityComparer<float>
        {
            public float Tolerance { get; set; } = 0.0001f;

            public bool Equals(float x, float y)
            {
                // y matches x when it lies in [x - 0.0001, x + 0.0001). With the default
                // tolerance, 1.00005 matches 1.0 but 1.0002 does not.
                return x - Tolerance <= y && x + Tolerance > y;
            }

            public int GetHashCode(float obj)
            {
                // A constant hash puts every value in one bucket, so grouping is decided by Equals
                // alone.
                return 1;
            }
        }

        #endregion
    }
}
