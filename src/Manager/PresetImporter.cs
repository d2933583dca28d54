/*
 * Rebuilds a room from a Preset. Import first clears every object that lacks an Indestructible
 * component, along with labels and measurement lines, and then runs a fixed sequence of passes.
 * The first pass, LoadItemInformation, creates one item per ItemMessagePack and returns a
 * dictionary from the preset's FileID to the created Item. Every later item pass uses that
 * dictionary to find its item, and pairs saved packs with components by their position in
 * GetComponentsInChildren. Scene-level state (sliding walls, lights, the avatar, labels and lines)
 * is applied straight from the preset, and an isLoading flag plus the isLoadingPreset subject stop
 * overlapping imports and report when a load starts and ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welnotia;
using Welnotia.Data.Events;
using Cysharp.Threading.Tasks;
using MelnoRex.StandDesigner.Model.Mono;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using ModestTree;
using Newtonsoft.Json;
using Model.Behaviour;
using Model.Behaviour.Colorables;
using Model.Behaviour.TableUtilities;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Process;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Systems;
using Systems.Persistence.Behaviours;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using UniRx;
using UnityEngine;
using Colorable = Model.Behaviour.Colorables.Colorable;
using StreamViewer = Model.Behaviour.StreamViewer;
using Zenject;

namespace Manager
{
    /// <summary>
    /// Our preset importer. Allows loading of serialized rooms on the fly through a preset file.
    /// </summary>
    public class PresetImporter
    {
        /// <summary>
        /// Collaborators injected through the constructor. All are required except bpInterface,
        /// which is marked InjectOptional and may be null, so every use of it is null-guarded.
        /// </summary>
        private readonly AvatarSystem avatarSystem;
        private readonly LifecycleManager lifecycleManager;
        private readonly RoomSystem roomSystem;
        private readonly SerializeTransformObjectSystem serializeTransformObjectSystem;
        private readonly InstanceManager instanceManager;
        private readonly NotificationSystem notifySystem;
        private readonly LightManager lightManager;
        private readonly LabelManager labelManager;
        private readonly MeasurementManager measurementManager;
        private readonly BpInterface bpInterface;

        /// <summary>
        /// Guard flag set near the start of Import and cleared when the load ends, whether the
        /// passes succeeded or threw. A call made while it is true returns at once without touching
        /// the scene.
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// Emits true once the old room content has been cleared and false when a load finishes or
        /// fails. True is raised only when the room already had content (HasRoom), while false is
        /// raised on every load that reaches the try block.
        /// </summary>
        public IObservable<bool> OnLoadingChange => isLoadingPreset.AsObservable();

        /// <summary>
        /// Backing subject for OnLoadingChange, created once per importer and never completed here,
        /// so subscribers stay attached across imports.
        /// </summary>
        private UniRx.Subject<bool> isLoadingPreset = new UniRx.Subject<bool> { };

        /// <summary>
        /// Zenject calls this constructor. The injected instances are only stored here and are
        /// first used when Import runs.
        /// </summary>
        [Inject]
        public PresetImporter(
            AvatarSystem avatarSys,
            LifecycleManager lifecycleMgr,
            RoomSystem roomSys,
            SerializeTransformObjectSystem serializeTransformObjectSys,
            InstanceManager instanceManager,
            NotificationSystem notifySystem,
            LightManager lightManager,
            LabelManager labelManager,
            MeasurementManager measurementManager,
            [InjectOptional] BpInterface bpInterface
        )
        {
            avatarSystem = avatarSys;
            this.lifecycleManager = lifecycleMgr;
            this.roomSystem = roomSys;
            this.serializeTransformObjectSystem = serializeTransformObjectSys;
            this.instanceManager = instanceManager;
            this.notifySystem = notifySystem;
            this.lightManager = lightManager;
            this.labelManager = labelManager;
            this.measurementManager = measurementManager;
            this.bpInterface = bpInterface;
        }

        /// <summary>
        /// Replaces the current room content with the preset's content, and returns without doing
        /// anything when there is no room or a load is already running. The passes run in a fixed
        /// order because later ones look up items created by LoadItemInformation and rely on the
        /// parenting it performs.
        /// </summary>
        public async UniTask Import(Preset preset)
        {
            // This check comes before isLoading is set, so returning here never leaves the flag
            // stuck at true.
            if (roomSystem == null || roomSystem.Room == null)
            {
                return;
            }

            // A second call that arrives while an earlier Import is awaiting lands here. Because
            // the flag is set before the first await, two overlapping imports cannot both get past
            // this point.
            if (isLoading)
            {
                return;
            }

            isLoading = true;
            // Marks a preset load as in progress on the optional bp interface. The matching false
            // is sent in the finally block, so it is cleared even when a pass throws.
            bpInterface?.SetPresetLoading(true);

            // Yields one frame, so the destruction below happens in a later frame than the call to
            // Import.
            await UniRx.Observable.NextFrame();

            if (roomSystem.HasRoom)
            {
                // Destroys every tracked object except those that carry an Indestructible
                // component. The null check skips entries whose object has already been destroyed.
                lifecycleManager?.DestroyAllWhere(i => i != null && i.GetComponent<Indestructible>() == null);

                // Clear labels and measurements
                labelManager.DestroyAllLabels();
                measurementManager.DestroyAllLines();

                // Object.Destroy only takes effect at the end of a frame, so this wait lets the
                // removals complete before new items are instantiated.
                await UniRx.Observable.NextFrame();

                // The loading page and the true event are raised only when old content was
                // present. LoadItemInformation shows the loading page again in either case.
                notifySystem?.ShowLoadingPage();
                isLoadingPreset.OnNext(true);
            }

            // All passes run inside one try. An exception in any pass therefore skips every
            // remaining pass, and the catch hides the loading page and resets isLoading.
            try
            {
                // Pass 1: Instantiate Prefabs
                var itemsByFileID = await LoadItemInformation(preset);


                // Pass 2: Load Component Information
                LoadColorableInformation(preset, itemsByFileID);
                // Each of these passes looks up the item by FileID and pairs the i-th saved pack
                // with the i-th matching component under that item. The component order under a
                // prefab must therefore match the order used when the preset was saved.
                LoadRotateableInformation(preset, itemsByFileID);
                LoadToggleableLightInformation(preset, itemsByFileID);

                LoadBoothInformation(preset, itemsByFileID);

                // Sliding walls belong to the room scene rather than to created items, so this
                // pass does not need the item dictionary.
                LoadMoveSliderWallInformation(preset);

                // Runs after item creation because a matched scene transform that holds a
                // StreamViewer destroys the created item with the same Item ID.
                LoadSerializeTransformMessagePacks(preset, itemsByFileID);
                LoadSerializedLightSetting(preset);
                LoadAvatarMessagePack(preset);
                LoadStreamViewerInformation(preset, itemsByFileID);

                // Article data goes to the bp interface rather than to scene objects.
                LoadArticleInformation(preset);
                LoadPortalInformation(preset, itemsByFileID);
                // Awaited because the chroma pass first waits one frame. The passes after it
                // therefore run in that later frame.
                await LoadChromaInformation(preset, itemsByFileID);
                LoadPlaceholderInformation(preset, itemsByFileID);

                // Labels and lines were destroyed at the start of Import, so these passes recreate
                // them from scratch.
                LoadLabelInformation(preset);
                LoadLineInformation(preset);

                // Table Information
                LoadTableInformation(preset, itemsByFileID);
                // Seat data is applied after the table spawn settings. Both run after the first
                // pass has already attached seats to their tables.
                LoadTableSeatInformation(preset, itemsByFileID);

                // Success path: hides the loading page, reports the end of the load and releases
                // the guard so the next Import can run.
                notifySystem.HideLoadingPage();
                isLoadingPreset.OnNext(false);
                isLoading = false;
            }
            catch (Exception ex)
            {
                // Only the message is logged. Items and settings already applied by earlier passes
                // stay in the scene.
                Debug.LogError($"Error while loading preset: {ex.Message}");
                notifySystem.HideLoadingPage();
                isLoadingPreset.OnNext(false);
                isLoading = false;
            }
            finally
            {
                // Runs on both success and failure, pairing the SetPresetLoading(true) call made
                // before the try.
                bpInterface?.SetPresetLoading(false);
            }
        }

        /// <summary>
        /// Converts each saved article into a BpProcessArticle, turning every numeric field into a
        /// string, wraps it in an AlvaVoEventProcessArticle and hands the whole list to the bp
        /// interface in one call. It logs and returns when the interface was not injected, and a
        /// null ArticleList leaves the interface untouched.
        /// </summary>
        private void LoadArticleInformation(Preset preset)
        {
            if (bpInterface == null)
            {
                Debug.LogError("BpInterface is null");
                return;
            }

            if (preset.ArticleList == null)
            {
                return;
            }

            var articles = new List<AlvaVoEventProcessArticle>();

            // The order of the saved list is kept in the list that is handed over.
            preset.ArticleList.ForEach(article =>
            {
                articles.Add(
                    new AlvaVoEventProcessArticle(
                        new BpProcessArticle()
                        {
                            Count = article.Count.ToString(),
                            ID = article.ID.ToString(),
                            Name = article.Name,
                            Remaining = article.Remaining.ToString(),
                            Stock = article.Stock.ToString(),
                        }
                    )
                );
            });
            // An empty ArticleList still reaches this call, with an empty list.
            bpInterface.SetProcessArticleListManually(articles);
        }

        /// <summary>
        /// Restores saved transforms onto SerializeTransformObjects that already exist in the
        /// scene, matching them by the hierarchy path from GetPath. Duplicate paths on either side
        /// are skipped with an error: in the scene the first object enumerated wins, and in the
        /// preset the first pack for a path wins.
        /// </summary>
        private void LoadSerializeTransformMessagePacks(
            Preset preset,
            Dictionary<int, Item> itemByFileID
        )
        {
            // Prepare lookup table serializeTransformObject[path]
            IReadOnlyCollection<SerializeTransformObject> transforms =
                serializeTransformObjectSystem.Transforms;

            // Path-to-object lookup built once, so each pack below is resolved with a single
            // dictionary lookup.
            var serializeTransformObjectByPath = new Dictionary<string, SerializeTransformObject>();
            foreach (var serp in transforms)
            {
                var path = serp.GetPath();
                // Later scene objects with the same path are skipped, so a pack for that path
                // always goes to the first object enumerated from Transforms.
                if (serializeTransformObjectByPath.ContainsKey(path))
                {
                    Debug.LogError(
                        $"SerializeTransformObject with duplicate path in scene: {path}. Object skipped."
                    );
                    continue;
                }

                serializeTransformObjectByPath[path] = serp;
            }

            // Paths already applied during this call. A second pack with the same path is rejected
            // instead of overwriting the first.
            var trackedPaths = new HashSet<string>();

            foreach (var pack in preset.SerializeTransformMessagePacks)
            {
                if (trackedPaths.Contains(pack.Path))
                {
                    Debug.LogError(
                        $"SerializeTransformObject {pack.Path} was serialized more than once. We skip the object to avoid errors."
                    );
                    continue;
                }

                trackedPaths.Add(pack.Path);

                // A pack whose path does not exist in the current hierarchy is logged and skipped,
                // and the remaining packs are still applied.
                if (!serializeTransformObjectByPath.ContainsKey(pack.Path))
                {
                    Debug.LogError(
                        $"SerializeTransformObject {pack.Path} can not be matched to any gameobject in the current hierarchy. Object skipped."
                    );
                    continue;
                }

                var transform = serializeTransformObjectByPath[pack.Path];
                transform.FromMessagePack(pack);

                // When the matched scene object contains a StreamViewer, the created item whose
                // Item ID equals the scene object's Item ID is destroyed, and the fixed stream
                // URL, if any, is set on the scene viewer.
                var streamViewer = transform.GetComponentInChildren<StreamViewer>();
                if (streamViewer != null)
                {
                    foreach (var item in itemByFileID.Values)
                    {
                        if (item.ID == transform.GetComponent<Item>().ID)
                        {
                            // Takes the first StreamViewerInformation entry marked isFixed, then
                            // the SavedStreamURL of its first pack. The result is null when the
                            // list is null, when no entry is fixed, or when that entry has no
                            // packs. Example: entries [not fixed, fixed with packs A and B] give
                            // A's URL.
                            var fixedStreamURL = preset
                                .StreamViewerInformation?.Where(i => i.isFixed)
                                .Select(i => i.StreamViewerMessagePacks)
                                .FirstOrDefault()
                                ?.Select(p => p.SavedStreamURL)
                                .FirstOrDefault();
                            if (fixedStreamURL != null)
                                streamViewer.SetStreamURL(fixedStreamURL);
                            // Only the first matching item is destroyed before breaking out of the
                            // loop. Destroy takes effect at the end of the frame, so the item
                            // still counts as present for the rest of this frame.
                            UnityEngine.Object.Destroy(item.gameObject);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the preset's light setting only when the preset names a box file. Otherwise the
        /// current lighting stays as it is.
        /// </summary>
        private void LoadSerializedLightSetting(Preset preset)
        {
            //Reset light to default when the new box has no information about lights.
            if (!string.IsNullOrEmpty(preset.BoxFileName))
            {
                // A setting with ambient intensity at or below 0.00001 and both fill and key
                // lights off counts as having no light data, and a fixed default is loaded
                // instead. Example: ambient 0 with fill and key off picks the default, while
                // ambient 0 with the key light on loads the saved setting.
                if (
                    preset.LightSettingsInformation.AmbientLightIntensity <= 0.00001f
                    && !preset.LightSettingsInformation.FillLightIsOn
                    && !preset.LightSettingsInformation.KeyLightIsOn
                )
                {
                    lightManager.LoadLightSetting(
                        new LightSetting(1f, 0f, 0f, false, false)
                    );
                }
                else
                {
                    lightManager.LoadLightSetting(preset.LightSettingsInformation);
                }
            }
        }

        /// <summary>
        /// Creates one label per saved entry from its text and position. A null list creates
        /// nothing.
        /// </summary>
        private void LoadLabelInformation(Preset preset)
        {
            if (preset.LabelList != null)
            {
                foreach (var labelInfo in preset.LabelList)
                {
                    labelManager.CreateLabel(labelInfo.text, labelInfo.position);
                }
            }
        }

        /// <summary>
        /// Creates one measurement line per saved start and end point. A null list creates nothing.
        /// </summary>
        private void LoadLineInformation(Preset preset)
        {
            if (preset.LineList != null)
            {
                foreach (var lineInfo in preset.LineList)
                {
                    measurementManager.CreateLine(lineInfo.start, lineInfo.end);
                }
            }
        }

        /// <summary>
        /// Restores seat-spawn settings on each Table under a created item. The i-th
        /// TableMessagePack goes to the i-th Table found by GetComponentsInChildren and sets
        /// Distribution and Offset on that table's SpawnTableSeats.
        /// </summary>
        private void LoadTableInformation(Preset preset, Dictionary<int, Item> itemByFileID)
        {
            if (preset.TableList != null)
            {
                foreach (var tableInfo in preset.TableList)
                {
                    // A group whose FileID has no created item, because its prefab was missing or
                    // the item was destroyed, is skipped.
                    if (!itemByFileID.TryGetValue(tableInfo.FileID, out Item item) || item == null)
                        continue;

                    Table[] tables = item.GetComponentsInChildren<Table>();
                    for (int i = 0; i < tableInfo.TableMessagePacks.Length; i++)
                    {
                        Table table = tables[i];
                        TableMessagePack data = tableInfo.TableMessagePacks[i];

                        SpawnTableSeats tableUtilities =
                            table.GetComponent<SpawnTableSeats>();

                        tableUtilities.Distribution = data.distribution;
                        tableUtilities.Offset = data.offset;

                        // Only the rectangular spawner has a side field. Other SpawnTableSeats
                        // types receive distribution and offset only.
                        if (
                            tableUtilities
                                is SpawnSeatsRectangular
                                    spawnSeatsRectangular
                        )
                        {
                            spawnSeatsRectangular.side = data.side;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the seated person index on each TableSeat under an item, pairing the i-th saved
        /// pack with the i-th TableSeat found by GetComponentsInChildren.
        /// </summary>
        private void LoadTableSeatInformation(Preset preset, Dictionary<int, Item> itemByFileID)
        {
            if (preset.TableSeatList != null)
            {
                foreach (var tableSeatInfo in preset.TableSeatList)
                {
                    if (!itemByFileID.TryGetValue(tableSeatInfo.FileID, out Item item) || item == null)
                        continue;

                    TableSeat[] tableSeats = item.GetComponentsInChildren<TableSeat>();
                    for (int i = 0; i < tableSeatInfo.TableSeatMessagePacks.Length; i++)
                    {
                        TableSeat tableSeat = tableSeats[i];
                        TableSeatMessagePack data = tableSeatInfo.TableSeatMessagePacks[i];

                        tableSeat.SetPersonOnIndex(data.personIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an item for every ItemMessagePack through lifecycleManager.Create, places it at
        /// the saved world position, rotation and scale, sets its active state and records it under
        /// the preset's FileID. Items that have a parent are queued and re-parented only after all
        /// items exist, so a child listed before its parent still finds it. A failure on one entry
        /// is logged and the loop moves on to the next.
        /// </summary>
        private async UniTask<Dictionary<int, Item>> LoadItemInformation(Preset preset)
        {
            // Maps the preset's FileID to the created Item. If a FileID appears twice, the later
            // item replaces the earlier one.
            Dictionary<int, Item> itemsByFileID = new();
            Stack<ItemMessagePack> itemsWithParent = new();

            notifySystem.ShowLoadingPage();
            Debug.Log($"iteminfos in preset: {preset.ItemInformation.Count}");

            foreach (var itemInfo in preset.ItemInformation)
            {
                try
                {
                    // Shows the loading page again if something hid it while an earlier await
                    // yielded. Any exception from the notification system is swallowed so that it
                    // cannot stop item creation.
                    if (!notifySystem.IsLoadingPageActive())
                    {
                        notifySystem.ShowLoadingPage();
                    }
                }
                catch (Exception) { }

                try
                {
                    // Create is awaited for each item in turn, so items are created one after
                    // another and frames may pass between them.
                    var item = await lifecycleManager.Create(itemInfo.PrefabID);
                    // A null result means no prefab exists for the PrefabID. The entry is skipped
                    // and its FileID stays out of the dictionary, so later passes skip its data
                    // too.
                    if (item == null)
                    {
                        Debug.Log(
                            $"Unable to deserialize {itemInfo.PrefabID} as no prefab with this id was found. Skipped."
                        );
                        continue;
                    }

                    itemsByFileID[itemInfo.FileID] = item;

                    var itemTransform = item.transform;
                    // Position and rotation are world-space values set before re-parenting.
                    // Assigning a parent later keeps this world pose.
                    itemTransform.position = itemInfo.Position;
                    itemTransform.rotation = itemInfo.Rotation;
                    itemTransform.localScale = itemInfo.LocalScale;

                    // Reset scale for non-custom scalable items - WE DONT CHANGE THE PRESET HERE !
                    if (
                        itemInfo.LocalScale.x != 1
                        || itemInfo.LocalScale.y != 1
                        || itemInfo.LocalScale.z != 1
                    )
                    {
                        // Example: a saved scale of (2,1,1) on an item without CustomScaleable
                        // ends up as (1,1,1), while an item with CustomScaleable keeps (2,1,1).
                        var customScale = item.gameObject.GetComponent<CustomScaleable>();
                        if (customScale == null)
                        {
                            itemTransform.localScale = Vector3.one;
                        }
                    }

                    // -1 marks an item without a parent. All other items are queued for
                    // LoadParentInformation.
                    if (itemInfo.ParentFileID != -1)
                    {
                        itemsWithParent.Push(itemInfo);
                    }

                    // The active state is set before it is published, so PublishActivation
                    // listeners see the item already in that state.
                    item.gameObject.SetActive(itemInfo.Enabled);
                    item.PublishActivation?.Invoke(itemInfo.Enabled);
                }
                catch (Exception ex)
                {
                    Debug.LogError($"Error while loading item information: {ex.Message}");
                }
            }

            // This sequence runs from the highest IndexInParent to the lowest, whatever the
            // stack's order was.
            var itemsWithParentOrderedByChildIndexAscending = itemsWithParent.OrderByDescending(
                i => i.IndexInParent
            );

            // Pushing the descending sequence reverses it, so popping yields the lowest
            // IndexInParent first. Example: indices 2, 0, 1 are ordered 2, 1, 0, pushed in that
            // order, and popped as 0, 1, 2.
            Stack<ItemMessagePack> itemsWithParentWithChildIndexAscending = new();
            foreach (
                var item in itemsWithParentOrderedByChildIndexAscending
            )
            {
                itemsWithParentWithChildIndexAscending.Push(item);
            }

            // LoadParentInformation contains no await, so it runs to completion before this method
            // returns the dictionary.
            LoadParentInformation(itemsByFileID, itemsWithParentWithChildIndexAscending);


            return itemsByFileID;
        }

        /// <summary>
        /// Pops the queued children in ascending IndexInParent order and sets each transform's
        /// parent to the item with its ParentFileID. A newly assigned child becomes the last
        /// sibling, so the children keep the IndexInParent order relative to each other. A child
        /// whose parent was not created stays unparented. Cutlery and TableSeats under a Table are
        /// also attached to it, and each table that gained a seat updates its collider once at the
        /// end.
        /// </summary>
        private async void LoadParentInformation(
            Dictionary<int, Item> itemByFileID,
            Stack<ItemMessagePack> itemWithParent
        )
        {
            // A set, so a table with several seats updates its collider only once.
            HashSet<Table> connectedTables = new HashSet<Table>();

            while (!itemWithParent.IsEmpty())
            {
                var itemInfo = itemWithParent.Pop();
                // An entry is pushed only after its item has been stored, so its FileID is present
                // in the dictionary.
                var item = itemByFileID[itemInfo.FileID];

                if (
                    itemByFileID.TryGetValue(itemInfo.ParentFileID, out var parentItem)
                    && parentItem != null
                )
                {
                    // Assigning the parent keeps the world position and rotation set in the first
                    // pass.
                    item.transform.parent = parentItem.transform;

                    TableSeat tableSeat = item.GetComponent<TableSeat>();
                    Table table = parentItem.GetComponent<Table>();
                    Cutlery cutlery = item.GetComponent<Cutlery>();

                    // Attach cutlery to the table.
                    if (cutlery != null && table != null)
                    {
                        cutlery.Attach(table);
                    }

                    // Tables that gain a seat are remembered so that each one's collider is
                    // rebuilt after all attachments are done.
                    if (tableSeat != null && table != null)
                    {
                        tableSeat.Attach(table);
                        connectedTables.Add(table);
                    }
                }
            }

            foreach (var table in connectedTables)
            {
                table.Placeable.UpdateCollider();
            }
        }

        /// <summary>
        /// Applies saved colors. The i-th ColorableMessagePack goes to the i-th Colorable under the
        /// item, in GetComponentsInChildren order.
        /// </summary>
        private void LoadColorableInformation(Preset preset, Dictionary<int, Item> itemByFileID)
        {
            if (preset.ColorableInformation != null)
            {
                foreach (var colorableInfo in preset.ColorableInformation)
                {
                    if (!itemByFileID.TryGetValue(colorableInfo.FileID, out Item item) || item == null)
                        continue;

                    Colorable[] colorables = item.GetComponentsInChildren<Colorable>();
                    for (int i = 0; i < colorableInfo.ColorableMessagePacks.Length; i++)
                    {
                        Colorable colorable = colorables[i];
                        ColorableMessagePack data = colorableInfo.ColorableMessagePacks[i];
                        colorable.SetColor(data.Color);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the per-axis rotation of each Rotateable under an item, paired by index. For
        /// each axis, a pack with RotAroundParent set enables that axis with rotation around the
        /// parent. Otherwise the axis is enabled without parent rotation only when the saved angle
        /// differs from the current local Euler angle by more than 0.001. The saved angle is
        /// applied in every case.
        /// </summary>
        private void LoadRotateableInformation(Preset preset, Dictionary<int, Item> itemsByFileID)
        {
            if (preset.RotateableInformation != null)
            {
                foreach (var rotateableInformation in preset.RotateableInformation)
                {
                    if (!itemsByFileID.TryGetValue(rotateableInformation.FileID, out var item) || item == null)
                        continue;

                    var rotateables = item.GetComponentsInChildren<Rotateable>();
                    for (int i = 0; i < rotateableInformation.RotatableMessagePacks.Length; i++)
                    {
                        var rotateable = rotateables[i];
                        var rotateableData = rotateableInformation.RotatableMessagePacks[i];

                        if (rotateableData.RotAroundParentX)
                        {
                            rotateable.RotateableInX = true;
                            rotateable.RotateAroundParentX = true;
                        }
                        else
                        {
                            // Example: a current local X of 0 and a saved RotationX of 45 differ
                            // by 45, so the axis is enabled without parent rotation. A saved 0
                            // leaves both flags as the prefab had them.
                            var parentRotationX =
                                rotateable.transform.localRotation.eulerAngles.x;

                            if (
                                Math.Abs(rotateableData.RotationX - parentRotationX) > 0.001f
                            )
                            {
                                rotateable.RotateableInX = true;
                                rotateable.RotateAroundParentX = false;
                            }
                        }

                        // The flags for this axis are set before RotateEulerX runs.
                        rotateable.RotateEulerX(rotateableData.RotationX);

                        if (rotateableData.RotAroundParentY)
                        {
                            rotateable.RotateableInY = true;
                            rotateable.RotateAroundParentY = true;
                        }
                        else
                        {
                            // Read after RotateEulerX has run, so the comparison uses the local
                            // rotation as changed by the X step.
                            var parentRotationY =
                                rotateable.transform.localRotation.eulerAngles.y;

                            if (
                                Math.Abs(rotateableData.RotationY - parentRotationY) > 0.001f
                            )
                            {
                                rotateable.RotateableInY = true;
                                rotateable.RotateAroundParentY = false;
                            }
                        }
                        rotateable.RotateEulerY(rotateableData.RotationY);

                        if (rotateableData.RotAroundParentZ)
                        {
                            rotateable.RotateableInZ = true;
                            rotateable.RotateAroundParentZ = true;
                        }
                        else
                        {
                            // Read after the X and Y rotations have been applied, following the
                            // same rule as the earlier axes.
                            var parentRotationZ =
                                rotateable.transform.localRotation.eulerAngles.z;

                            if (
                                Math.Abs(rotateableData.RotationZ - parentRotationZ) > 0.001f
                            )
                            {
                                rotateable.RotateableInZ = true;
                                rotateable.RotateAroundParentZ = false;
                            }
                        }
                        rotateable.RotateEulerZ(rotateableData.RotationZ);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the exhibitor ID on each booth item and restores color, texture and video on its
        /// BoothItems, paired by index. Packs beyond the number of BoothItems found are ignored.
        /// </summary>
        private void LoadBoothInformation(Preset preset, Dictionary<int, Item> itemByFileID)
        {
            if (preset.BoothInformation != null)
            {
                foreach (var boothInfo in preset.BoothInformation)
                {
                    // This pass logs a FileId that has no created item, where most other passes
                    // skip it silently.
                    if (!itemByFileID.ContainsKey(boothInfo.FileId))
                    {
                        Debug.Log(
                            $"[PresetImporter] Could not find item with ID: {boothInfo.FileId} in directory."
                        );
                        continue;
                    }

                    Debug.Log("found booth info.");
                    var item = itemByFileID[boothInfo.FileId];
                    // The cast that follows requires the stored item to be a Booth. Any other type
                    // throws, which ends the whole import through the catch in Import.
                    if (item == null)
                        continue;
                    ((Booth)item).ExhibitorID = boothInfo.ExhibitorID;
                    Debug.Log("found booth with id: " + boothInfo.ExhibitorID);
                    var boothItems = item.GetComponentsInChildren<BoothItem>();
                    for (int j = 0; j < boothInfo.BoothItemMessagePacks.Length; j++)
                    {
                        // Index guard: with 3 BoothItems, packs 0 to 2 are applied and a fourth
                        // pack is skipped.
                        if (j <= boothItems.Length - 1)
                        {
                            var boothItem = boothItems[j];

                            var boothItemColorable =
                                boothItem.GetComponentInChildren<Model.Behaviour.Colorables.Colorable>();
                            var boothItemTextureable =
                                boothItem.GetComponentInChildren<Textureable>();
                            var boothItemVideoable = boothItem.GetComponentInChildren<Videoable>();

                            if (boothItem != null)
                            {
                                // A null or empty hex string leaves the current color unchanged.
                                if (
                                    boothItemColorable != null
                                    && !string.IsNullOrEmpty(
                                        boothInfo.BoothItemMessagePacks[j].BoothColorableMessagePack.ColorHexInfo
                                    )
                                )
                                {
                                    boothItemColorable.SetColor(
                                        boothInfo
                                            .BoothItemMessagePacks[j]
                                            .BoothColorableMessagePack.ColorHexInfo
                                    );
                                }
                                // Texture rule: non-empty bytes set the texture, null bytes clear
                                // it, and an empty array leaves the current texture unchanged.
                                if (
                                    boothItemTextureable != null
                                    && boothInfo.BoothItemMessagePacks[j].BoothTextureableMessagePack.TextureBytesInfo
                                        != null
                                    && boothInfo
                                        .BoothItemMessagePacks[j]
                                        .BoothTextureableMessagePack.TextureBytesInfo.Length > 0
                                )
                                {
                                    boothItemTextureable.SetTexture(
                                        boothInfo
                                            .BoothItemMessagePacks[j]
                                            .BoothTextureableMessagePack.TextureBytesInfo
                                    );
                                }
                                else if (
                                    boothItemTextureable != null
                                    && boothInfo
                                        .BoothItemMessagePacks[j]
                                        .BoothTextureableMessagePack.TextureBytesInfo == null
                                )
                                {
                                    boothItemTextureable.ClearTexture();
                                }
                                // A null or empty video URL leaves the current video unchanged.
                                if (
                                    boothItemVideoable != null
                                    && !string.IsNullOrEmpty(
                                        boothInfo.BoothItemMessagePacks[j].BoothVideoableMessagePack.VideoURLInfo
                                    )
                                )
                                {
                                    boothItemVideoable.SetNewVideoURL(
                                        boothInfo
                                            .BoothItemMessagePacks[j]
                                            .BoothVideoableMessagePack.VideoURLInfo
                                    );
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores stream URLs and chroma-key material values on the StreamViewers under created
        /// items, paired by index. An entry marked isFixed destroys its created item instead. The
        /// URL of the first fixed entry is applied to a scene viewer in
        /// LoadSerializeTransformMessagePacks.
        /// </summary>
        private void LoadStreamViewerInformation(Preset preset, Dictionary<int, Item> itemByFileID)
        {
            if (preset.StreamViewerInformation != null)
            {
                GameObject box = UnityEngine
                    .SceneManagement.SceneManager.GetActiveScene()
                    .GetRootGameObjects().FirstOrDefault();

                foreach (var streamInfo in preset.StreamViewerInformation)
                {
                    if (!itemByFileID.ContainsKey(streamInfo.FileID))
                    {
                        Debug.Log(
                            $"[PresetImporter] Could not find item with ID: {streamInfo.FileID} in directory."
                        );
                        continue;
                    }

                    var item = itemByFileID[streamInfo.FileID];
                    if (item == null)
                        continue;

                    if (streamInfo.isFixed)
                    {
                        UnityEngine.Object.Destroy(item.gameObject);
                        continue;
                    }

                    var streamViewers = item.GetComponentsInChildren<StreamViewer>();
                    for (int j = 0; j < streamInfo.StreamViewerMessagePacks.Length; j++)
                    {
                        // Packs beyond the number of StreamViewers found under the item are
                        // ignored.
                        if (j <= streamViewers.Length - 1)
                        {
                            var streamViewer = streamViewers[j];
                            var streamViewerData = streamInfo.StreamViewerMessagePacks[j];
                            if (!string.IsNullOrEmpty(streamViewerData.SavedStreamURL))
                            {
                                // SetValueAndForceNotify notifies subscribers even when the URL
                                // equals the current value, so a viewer already on that URL still
                                // reacts.
                                streamViewer.TargetStreamURL.SetValueAndForceNotify(
                                    streamViewerData.SavedStreamURL
                                );

                                Videoable videoable =
                                    streamViewer.GetComponentInChildren<Videoable>();
                                if (videoable != null)
                                    videoable.SetNewVideoURL(streamViewerData.SavedStreamURL);
                            }

                            // Each chroma-key property is written only if the current shader has
                            // it. Renderer.material gives the renderer its own material instance,
                            // so these values do not reach other renderers. Any exception is
                            // swallowed, so one viewer cannot stop the pass.
                            try
                            {
                                if (streamViewer.TargetAppliedRenderer.material.HasProperty("_MaskCol"))
                                {
                                    streamViewer.TargetAppliedRenderer.material.SetColor(
                                        "_MaskCol",
                                        streamViewerData.SavedChromaKeyColor
                                    );
                                }
                                if (streamViewer.TargetAppliedRenderer.material.HasProperty("_Sensitivity"))
                                {
                                    streamViewer.TargetAppliedRenderer.material.SetFloat(
                                        "_Sensitivity",
                                        streamViewerData.SavedChromaKeyCutOff
                                    );
                                }
                                if (streamViewer.TargetAppliedRenderer.material.HasProperty("_Smooth"))
                                {
                                    streamViewer.TargetAppliedRenderer.material.SetFloat(
                                        "_Smooth",
                                        streamViewerData.SavedChromaKeySmoothing
                                    );
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches each ToggleableLight under an item on or off from its saved Enabled flag,
        /// paired by index.
        /// </summary>
        private void LoadToggleableLightInformation(Preset preset, Dictionary<int, Item> itemByFileID)
        {
            if (preset.ToggleableLightInformation != null)
            {
                foreach (var lightInfo in preset.ToggleableLightInformation)
                {
                    if (!itemByFileID.TryGetValue(lightInfo.FileID, out Item item) || item == null)
                        continue;

                    ToggleableLight[] toggleableLights =
                        item.GetComponentsInChildren<ToggleableLight>();
                    for (int i = 0; i < lightInfo.ToggleableLightMessagePacks.Length; i++)
                    {
                        ToggleableLight toggleableLight = toggleableLights[i];
                        ToggleableLightMessagePack data =
                            lightInfo.ToggleableLightMessagePacks[i];
                        toggleableLight.Toggle(data.Enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the URL, scene name and box-room prefab ID to each Portal under an item, paired
        /// by index.
        /// </summary>
        private void LoadPortalInformation(Preset preset, Dictionary<int, Item> itemsByFileID)
        {
            foreach (var portalInfo in preset.PortalList)
            {
                if (!itemsByFileID.TryGetValue(portalInfo.FileID, out var item) || item == null)
                    continue;

                var portals = item.GetComponentsInChildren<Portal>();
                for (int i = 0; i < portalInfo.PortalMessagePacks.Length; i++)
                {
                    var portal = portals[i];
                    var portalMessagepack = portalInfo.PortalMessagePacks[i];

                    portal.URLToLoad = portalMessagepack.Url;

                    portal.selectedScene = portalMessagepack.SceneName;
                    portal.boxRoomPrefabID = portalMessagepack.BoxRoomPrefabID;
                }
            }
        }

        /// <summary>
        /// Waits one frame, then applies tiling, offset, color, threshold and smoothing to each
        /// Chroma under an item, paired by index.
        /// </summary>
        private async UniTask LoadChromaInformation(Preset preset, Dictionary<int, Item> itemsByFileID)
        {
            await UniRx.Observable.NextFrame();

            foreach (var chromaGroup in preset.ChromaList)
            {
                if (!itemsByFileID.TryGetValue(chromaGroup.FileID, out var item) || item == null)
                    continue;

                var chromas = item.GetComponentsInChildren<Chroma>();

                for (int i = 0; i < chromaGroup.ChromaMessagePacks.Length; i++)
                {
                    var chroma = chromas[i];
                    var chromaMessagePack = chromaGroup.ChromaMessagePacks[i];

                    // Slots 0 and 1 take tiling x and y, and slots 2 and 3 take offset x and y.
                    // Example: tiling (2,1) and offset (0.5,0) set the four slots to 2, 1, 0.5 and
                    // 0.
                    chroma.SetChromaTilingOffsetVector(0, chromaMessagePack.Tiling.x);
                    chroma.SetChromaTilingOffsetVector(1, chromaMessagePack.Tiling.y);
                    chroma.SetChromaTilingOffsetVector(2, chromaMessagePack.Offset.x);
                    chroma.SetChromaTilingOffsetVector(3, chromaMessagePack.Offset.y);

                    chroma.SetColor(chromaMessagePack.Color);
                    chroma.SetThreshold(chromaMessagePack.Threshold);
                    chroma.SetSmoothing(chromaMessagePack.Smoothing);
                }
            }
        }

        /// <summary>
        /// For each Placeholder under an item, paired by index, sets the saved scale and loads each
        /// saved texture into the material slot that matches its position in the textures array.
        /// </summary>
        private void LoadPlaceholderInformation(Preset preset, Dictionary<int, Item> itemsByFileID)
        {
            foreach (var placeholderGroup in preset.PlaceHolderList)
            {
                if (!itemsByFileID.TryGetValue(placeholderGroup.FileID, out var item) || item == null)
                    continue;

                var placeholders = item.GetComponentsInChildren<Placeholder>();

                for (int i = 0; i < placeholderGroup.PlaceholderMessagePacks.Length; i++)
                {
                    var placeholder = placeholders[i];
                    var placeholderMessagePack = placeholderGroup.PlaceholderMessagePacks[i];

                    placeholder.SetScale(placeholderMessagePack.scale);

                    // The j-th texture goes to slot j. Example: two saved textures fill slots 0
                    // and 1, each with its own width, height and raw data.
                    for (int j = 0; j < placeholderMessagePack.textures.Length; j++)
                    {
                        var textureData = placeholderMessagePack.textures[j];
                        placeholder.SetRawTextureDataToMaterial(
                            textureData.Width,
                            textureData.Height,
                            textureData.Data,
                            j
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Restores sliding walls that are part of the room scene, matched purely by order: the
        /// i-th MoveSliderWall found under the scene's root objects gets the i-th saved entry.
        /// Extra walls or extra entries are left alone; for example, 3 walls and 2 entries update
        /// only the first two walls.
        /// </summary>
        private void LoadMoveSliderWallInformation(Preset preset)
        {
            if (preset.MoveSliderWallInformation != null)
            {
                var scene = roomSystem.Room.gameObject.scene;
                // The true argument includes inactive objects, so walls disabled by an earlier
                // preset can still be found and re-enabled.
                var walls = scene
                    .GetRootGameObjects()
                    .SelectMany(g => g.GetComponentsInChildren<MoveSliderWall>(true))
                    .ToArray();

                for (int i = 0; i < walls.Length && i < preset.MoveSliderWallInformation.Count; i++)
                {
                    var wall = walls[i];
                    var data = preset.MoveSliderWallInformation[i];

                    Transform transform = wall.transform;
                    transform.position = data.Position;
                    transform.rotation = data.Rotation;
                    transform.localScale = data.LocalScale;
                    wall.gameObject.SetActive(data.Enabled);
                }
            }
            else
            {
                Debug.Log("Preset does not contain any sliding walls.");
            }
        }

        /// <summary>
        /// Moves the avatar to the saved position and rotation, then sets mouse mode from the saved
        /// Enabled flag. Without saved avatar data the avatar stays where it is.
        /// </summary>
        private void LoadAvatarMessagePack(Preset preset)
        {
            if (preset.AvatarMessagePack != null)
            {
                avatarSystem.TeleportAvatar(
                    preset.AvatarMessagePack.Position,
                    preset.AvatarMessagePack.Rotation
                );

                if (preset.AvatarMessagePack.Enabled)
                {
                    avatarSystem.EnableMouseMode();
                }
                else
                {
                    avatarSystem.DisableMouseMode();
                }
            }
        }

        /// <summary>
        /// Calls to Log are compiled only when DEBUG_PRESETIMPORTER is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_PRESETIMPORTER")]
        private static void Log(string msg)
        {
        }
    }
}
