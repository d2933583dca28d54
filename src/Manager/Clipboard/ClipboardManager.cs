/*
 * Copies the current selection and pastes it as a preview that follows the mouse, then commits the
 * preview when the user clicks on a valid spot. Tick drives the whole flow each frame. The copy
 * key snapshots the selected items, plus a selected label's text or a selected measurement line's
 * endpoints, into clipboard records. The paste key instantiates preview copies centred on the
 * cursor and starts the FollowCursor coroutine, which runs while tempState is true. A left click
 * runs PosForClipboardItemsIsGood, and only if every item passes does FinalPasteItems register the
 * items, enable collision and push an undo step; the cancel key destroys the previews and drops
 * every clipboard record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Controller.Items;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Model;
using Model.Behaviour;
using Model.Behaviour.Colorables;
using Model.Behaviour.TableUtilities;
using Model.Items;
using Model.Placement;
using Plugins.Spaghetti.GalreVik.Util.Coloring;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Systems;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

namespace Manager.Clipboard
{
    /// <summary>
    /// Zenject calls Tick once per frame through ITickable, so this class needs no MonoBehaviour of
    /// its own.
    /// </summary>
    [UsedImplicitly]
    public class ClipboardManager : ITickable
    {
        private readonly SelectionManager selectionManager;
        private readonly InstanceManager instanceManager;
        private readonly CameraSystem cameraSystem;
        private readonly DoUndoManager doUndoManager;
        private readonly ItemController itemController;
        private readonly LabelManager labelManager;
        private readonly MeasurementManager measurementManager;
        private readonly WallMeasurementManager wallMeasurementManager;

        private readonly AvatarSystem avatarSystem;
        
        /// <summary>
        /// Item snapshot from the last copy; it stays set after a paste, so the same data can be
        /// pasted repeatedly until a cancel or a new copy clears it.
        /// </summary>
        private ClipboardData clipboard;

        /// <summary>
        /// Set only when a label or a measurement line was selected at copy time; a label takes
        /// precedence over a line.
        /// </summary>
        private LabelClipboardData labelClipboard;
        private MeasureClipboardData measureClipboard;

        /// <summary>
        /// Preview objects that exist only during paste mode; they are destroyed on cancel, or kept
        /// and registered on a successful paste.
        /// </summary>
        private List<Item> tempClipboardItems = new List<Item>();
        private UI.Label tempClipboardLabel;
        private LineRenderer tempClipboardLine;
        /// <summary>
        /// Span from the preview line's start to its end, kept so the end can be re-derived each
        /// frame while the start follows the cursor.
        /// </summary>
        private Vector3 tempLinePointsDist;
        /// <summary>
        /// True from the moment the previews are built until they are committed or destroyed;
        /// FollowCursor and the colour flash both run only while it holds.
        /// </summary>
        private bool tempState;
        /// <summary>
        /// Lets the blocked-position flash run; it is cleared when the fade is done, when it times
        /// out, or when the paste is committed.
        /// </summary>
        private bool colorSwitchState;
        
        /// <summary>
        /// Preview tint for pasted items, and the base material for the flash shown when a spot is
        /// rejected.
        /// </summary>
        private readonly Material isSelectedMaterial;
        private readonly Material isBlockedMaterial;

        /// <summary>
        /// Zenject resolves the two materials by binding Id, so they must be bound under exactly
        /// these Ids.
        /// </summary>
        [Inject]
        public ClipboardManager([Inject(Id = "IsSelectedMaterial")] Material isSelectedMaterial,
                                [Inject(Id = "PlacementBlockedMaterial")] Material isBlockedMaterial,
                                [Inject] SelectionManager selectionManager,
                                InstanceManager instanceManager,
                                CameraSystem cameraSystem,
                                DoUndoManager doUndoManager,
                                ItemController itemController,
                                LabelManager labelManager,
                                MeasurementManager measurementManager,
                                WallMeasurementManager wallMeasurementManager,
                                AvatarSystem avatarSystem)
        {
            this.isSelectedMaterial = isSelectedMaterial;
            this.isBlockedMaterial = isBlockedMaterial;
            this.selectionManager = selectionManager;
            this.instanceManager = instanceManager;
            this.cameraSystem = cameraSystem;
            this.doUndoManager = doUndoManager;
            this.itemController = itemController;
            this.labelManager = labelManager;
            this.measurementManager = measurementManager;
            this.wallMeasurementManager = wallMeasurementManager;
            this.avatarSystem = avatarSystem;
        }
        
        
        /// <summary>
        /// Paste mode needs both a live preview state and at least one preview object, whether
        /// items, a label or a line.
        /// </summary>
        public bool IsInPasteMode() => ((tempClipboardItems is { Count: > 0 }
                                      || (tempClipboardLabel != null
                                          || tempClipboardLine != null))
                                     && tempState);
        

        /// <summary>
        /// Replaces every clipboard record with a snapshot of the current selection; the selected
        /// Item objects themselves are held by reference.
        /// </summary>
        private void CopyToNewClipboard()
        {
            // Any preview still on screen is discarded first, together with the old clipboard
            // data, so a copy during paste mode also ends that paste.
            DestroyTemporaryItems();

            // Only one of label or line is copied; when both are selected, the label wins.
            if ((bool)labelManager.selectedLabel)
            {
                labelClipboard = new LabelClipboardData(labelManager.selectedLabel.Text);
            }
            else if ((bool)measurementManager.selectedLine)
            {
                LineRenderer actual = measurementManager.selectedLine;
                Vector3[]        actualPos = new Vector3[2];
                
                // Only the first two points of the line are kept, as its start and end.
                actual.GetPositions(actualPos);
                
                measureClipboard = new MeasureClipboardData(actualPos[0], actualPos[1]);
            }

            // The three lists are parallel: index i of positions and rotations belongs to
            // items[i]. The dictionaries are keyed by the original's InstanceID and hold entries
            // only for items that have that component.
            List<Item> items = new List<Item>();
            List<Vector3> itemPositions = new List<Vector3>();
            List<Quaternion> itemRotations = new List<Quaternion>();
            Dictionary<int, int> childToParent = new Dictionary<int, int>();
            Dictionary<int, float> modularSizeX = new Dictionary<int, float>();
            Dictionary<int, float> modularSizeZ = new Dictionary<int, float>();
            Dictionary<int, Color> colorableCol = new Dictionary<int, Color>();
            Dictionary<int, Vector3> placeholderScale = new Dictionary<int, Vector3>();
            Dictionary<int, List<Texture2D>> placeholderTextures = new Dictionary<int, List<Texture2D>>();
            Dictionary<int, float> tableDist = new Dictionary<int, float>();
            Dictionary<int, float> tableOffset = new Dictionary<int, float>();
            Dictionary<int, int> tableSide = new Dictionary<int, int>();
            Dictionary<int, bool> cutleryOn = new Dictionary<int, bool>();

            // Collect all data needed for copying. First pass.
            foreach (Item item in selectionManager.SelectedItems())
            {
                // Paste instantiates by ID, so an item without one cannot be recreated and is left
                // out.
                if (item.ID == -1)
                {
                    Debug.LogError($"Item {item} has no ID. Do not copy.");
                    continue;
                }

                items.Add(item);
                // Vector3 and Quaternion are structs, so these are snapshots; moving the originals
                // after copying does not change where a paste lands.
                itemPositions.Add(item.transform.position);
                itemRotations.Add(item.transform.rotation);

                // Only a direct parent that is itself an Item is recorded; the paste re-links a
                // child only if that parent was copied too.
                if (item.transform.parent != null)
                {
                    Item i = item.transform.parent.GetComponent<Item>();
                    if (i != null)
                    {
                        childToParent[item.InstanceID] = i.InstanceID;
                    }
                }

                // Only the X and Z scale are kept; on paste, Y is always reset to 1.
                if (item.GetComponent<ModularSize>() != null)
                {
                    modularSizeX[item.InstanceID] = item.transform.localScale.x;
                    modularSizeZ[item.InstanceID] = item.transform.localScale.z;
                }

                Colorable col = item.GetComponent<Colorable>();
                if (col != null)
                {
                    colorableCol[item.InstanceID] = col.Color;
                }

                Placeholder placeholder = item.GetComponent<Placeholder>();
                if (placeholder != null)
                {
                    placeholderScale[item.InstanceID] = placeholder.GetScale();
                    // ToList copies the sequence into a new list, while the Texture2D objects it
                    // holds are the same ones.
                    placeholderTextures[item.InstanceID] = placeholder.GetTextures().ToList();
                }

                Table table = item.GetComponent<Table>();
                if (table != null)
                {
                    // Distribution and offset are stored for every table, but the side only for a
                    // rectangular seat spawner.
                    SpawnTableSeats seatSpawner = table.GetComponent<SpawnTableSeats>();
                    tableDist[item.InstanceID] = seatSpawner.Distribution;
                    tableOffset[item.InstanceID] = seatSpawner.Offset;
                    if (seatSpawner is SpawnSeatsRectangular rectangular)
                    {
                        tableSide[item.InstanceID] = (int)rectangular.side;
                    }

                    cutleryOn[item.InstanceID] = table.HasCutlery;
                }
            }

            // The clipboard is built even when no items were selected, so a label-only or
            // line-only copy still leaves a non-null clipboard for the paste step.
            clipboard = new ClipboardData(items, 
                                          itemPositions, 
                                          itemRotations, 
                                          childToParent,
                                          modularSizeX,
                                          modularSizeZ,
                                          colorableCol,
                                          placeholderScale,
                                          placeholderTextures,
                                          tableDist, 
                                          tableOffset,
                                          tableSide,
                                          cutleryOn);
        }

        /// <summary>
        /// Cancels paste mode: it removes the previews from the scene and from the manager lists,
        /// and also forgets all clipboard data.
        /// </summary>
        private void DestroyTemporaryItems()
        {
            foreach (Item item in tempClipboardItems)
            {
                // Unity objects destroyed elsewhere compare equal to null, so they are skipped
                // rather than destroyed twice.
                if (item == null)
                {
                    continue;
                }

                UnityEngine.Object.Destroy(item.gameObject);
            }

            tempClipboardItems.Clear();
            
            if (tempClipboardLabel)
            {
                // The preview label is taken out of the label manager's list before destruction,
                // so the list never holds a destroyed label.
                labelManager.Labels.Remove(tempClipboardLabel);
                
                UnityEngine.Object.Destroy(tempClipboardLabel.gameObject);
                
                tempClipboardLabel = null;
            }
            
            if (tempClipboardLine != null)
            {
                // Same for the preview line and the measurement manager's serialized list.
                measurementManager.SerializedLines.Remove(tempClipboardLine);
                
                UnityEngine.Object.Destroy(tempClipboardLine.gameObject);
                
                tempClipboardLine = null;
            }
            
            // After this, a paste logs an empty clipboard until a new copy is made.
            labelClipboard = null;
            measureClipboard = null;
            clipboard = null;
            tempState = false;
        }

        /// <summary>
        /// Returns the centre of the XZ bounding box with y set to 0. For example, x values 1, 5
        /// and 2 with z values 2, 4 and 3 give (3, 0, 3). Callers need at least one position;
        /// otherwise the min and max sentinels are never replaced.
        /// </summary>
        private static Vector3 CenterPosItems(IEnumerable<Vector3> itemPos)
        {
            float minX = float.MaxValue;
            float minZ = float.MaxValue;
            float maxX = float.MinValue;
            float maxZ = float.MinValue;

            foreach (Vector3 pos in itemPos)
            {
                if (pos.x > maxX)
                {
                    maxX = pos.x;
                }

                if (pos.z > maxZ)
                {
                    maxZ = pos.z;
                }

                if (pos.x < minX)
                {
                    minX = pos.x;
                }

                if (pos.z < minZ)
                {
                    minZ = pos.z;
                }
            }

            Vector3 items_borders_center = new Vector3(minX + Mathf.Abs((maxX - minX) / 2f), 0,
                                                       minZ + Mathf.Abs((maxZ - minZ) / 2f));
            return items_borders_center;
        }

        /// <summary>
        /// Builds the paste preview. A label or line preview is created first, then every clipboard
        /// item is instantiated, offset so the group's centre sits under the cursor, restored to
        /// its copied settings and re-linked to copied parents; finally the follow coroutine
        /// starts.
        /// </summary>
        private async UniTask CreateTempPasteItems()
        {
            if (labelClipboard != null)
            {
                // The new label shows the copied text through its TMP input field.
                UI.Label label = labelManager.CreateLabel();
                label.GetComponentInChildren<TMP_InputField>().text = labelClipboard.text;
                tempClipboardLabel = label;
            }
            else if (measureClipboard != null)
            {
                // The stored endpoints are passed end first; the start is then moved to the
                // cursor, and the end is placed at the start plus the original XZ span.
                LineRenderer line = measurementManager.CreateLine(measureClipboard.end, measureClipboard.start);
                Vector3 actualdist = line.GetPosition(1) - line.GetPosition(0);
            
                Vector3 mousepos = cameraSystem.TopdownCamera.Camera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 linestart = new Vector3(mousepos.x, line.GetPosition(0).y, mousepos.z);
                line.SetPosition(0, linestart);
            
                Vector3 offset = new Vector3(actualdist.x, line.GetPosition(1).y, actualdist.z);
                line.SetPosition(1, linestart + offset);
                
                // Recorded after the move so FollowCursor keeps the same span while dragging.
                tempLinePointsDist = line.GetPosition(1) - line.GetPosition(0);
                tempClipboardLine = line;
            }
            else if (clipboard == null)
            {
                // Reached only when no label or line was copied either; with a label or line,
                // execution falls through to the item pass.
                Debug.Log("Clipboard empty. Do not paste.");
                return;
            }

            // Clears the old selection so the previews, not the originals, are what the user sees
            // as selected.
            selectionManager.DeselectAll();
            
            // oldToCopy maps an original InstanceID to its copy's InstanceID, and copyToItem maps
            // that ID to the new Item, so the parent links can be rebuilt.
            Dictionary<int, int> oldToCopy = new Dictionary<int, int>();
            Dictionary<int, Item> copyToItem = new Dictionary<int, Item>();
            
            // Each item keeps its copied position plus diff. For example, a centre of (3,0,3) and
            // a cursor at (10,0,0) give diff (7,0,-3), so an item copied at (1,0.5,2) appears at
            // (8,0.5,-1); y is unchanged because both points have y 0.
            Vector3 mousePos = cameraSystem.TopdownCamera.Camera.ScreenToWorldPoint(Input.mousePosition);
            mousePos = new Vector3(mousePos.x, 0, mousePos.z);
            Vector3 itemsCenter = CenterPosItems(clipboard.ItemPositions);
            Vector3 diff = mousePos - itemsCenter;
            for (int i = 0; i < clipboard.ItemData.Count; ++i)
            {
                // fetch old item
                if (clipboard.ItemData[i].ID == -1)
                {
                    Debug.Log($"Clipboard item is missing id {clipboard.ItemData[i]}");
                    continue;
                }

                // Instantiation is awaited, so the items may appear over several frames.
                GameObject go = (await itemController.Instantiate(clipboard.ItemData[i].ID)).GetGameObject();
                Item newItem = go.GetComponent<Item>();
                if (newItem == null)
                {
                    Debug.LogError($"Failed to instantiate item with id:{clipboard.ItemData[i].ID}");
                    continue;
                }

                Transform transform = go.transform;
                transform.position = clipboard.ItemPositions[i];
                transform.rotation = clipboard.ItemRotations[i];

                // The collider is refreshed for the new transform, then collision is switched off
                // so the preview does not push against or block scene objects while dragged.
                Placeable p = go.GetComponent<Placeable>();
                if (p != null)
                {
                    p.UpdateCollider();
                    
                    p.DisableCollision();
                }

                newItem.UpdateLayersForIconUse(go);

                // The mapping is filled before any reparenting, which runs only after every item
                // exists.
                oldToCopy[clipboard.ItemData[i].InstanceID] = newItem.InstanceID;
                copyToItem[newItem.InstanceID] = newItem;

                transform.position += diff;

                tempClipboardItems.Add(newItem);
                
                newItem.SetMaterial(isSelectedMaterial);

                // variables
                Vector3 modSize = Vector3.one;
                // Every pasted item gets its local scale replaced: (1,1,1) unless X or Z was
                // captured at copy time.
                if (clipboard.ModularSizeX.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    modSize = new Vector3(clipboard.ModularSizeX[clipboard.ItemData[i].InstanceID], modSize.y,
                                          modSize.z);
                }

                if (clipboard.ModularSizeZ.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    modSize = new Vector3(modSize.x, modSize.y, clipboard.ModularSizeZ[clipboard.ItemData[i].InstanceID]);
                }

                transform.localScale = modSize;

                if (clipboard.ColorableCol.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    Colorable colorable = newItem.GetComponent<Colorable>();
                    if (colorable != null)
                    {
                        colorable.SetColor(clipboard.ColorableCol[clipboard.ItemData[i].InstanceID]);
                    }
                }

                if (clipboard.PlaceHolderScale.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    Placeholder placeholder = newItem.GetComponent<Placeholder>();
                    if (placeholder != null)
                    {
                        placeholder.SetScale(clipboard.PlaceHolderScale[clipboard.ItemData[i].InstanceID]);
                    }
                }

                if (clipboard.PlaceHolderTextures.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    Placeholder placeholder = newItem.GetComponent<Placeholder>();
                    if (placeholder != null)
                    {
                        List<Texture2D> loadPics = clipboard.PlaceHolderTextures[clipboard.ItemData[i].InstanceID];
                        // Each stored texture is re-encoded to PNG and applied to the material
                        // slot with the same index.
                        for (int index = 0; index < loadPics.Count; index++)
                        {
                            Texture2D tx = loadPics[index];
                            placeholder.SetRawTextureDataToMaterial(tx.width,
                                                                    tx.height,
                                                                    tx.EncodeToPNG(),
                                                                    index);
                        }
                    }
                }

                // TableDistribution and TableOffset are filled together at copy time, so one key
                // check covers both; the side is read only when the new spawner is rectangular.
                if (clipboard.TableDistribution.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    Table table = newItem.GetComponent<Table>();
                    if (table != null)
                    {
                        SpawnTableSeats seatSpawner = table.GetComponent<SpawnTableSeats>();
                        seatSpawner.Distribution = clipboard.TableDistribution[clipboard.ItemData[i].InstanceID];
                        seatSpawner.Offset = clipboard.TableOffset[clipboard.ItemData[i].InstanceID];
                        if (seatSpawner is SpawnSeatsRectangular rectangular)
                        {
                            rectangular.side = (SpawnSeatsRectangular.Side)clipboard.TableSide[clipboard.ItemData[i].InstanceID];
                        }
                    }
                }

                if (clipboard.CutleryOn.ContainsKey(clipboard.ItemData[i].InstanceID))
                {
                    Table table = newItem.GetComponent<Table>();
                    if (table != null)
                    {
                        table.HasCutlery = clipboard.CutleryOn[clipboard.ItemData[i].InstanceID];
                    }
                }
            }

            // A set, so a table that receives several seats gets its collider refreshed only once.
            HashSet<Table> changedTables = new HashSet<Table>();
            
            // reparenting
            foreach (KeyValuePair<int, int> kvp in clipboard.ChildToParent)
            {
                // Links whose parent was not copied are dropped, and the child stays at the scene
                // root.
                int child = kvp.Key;
                int parent = kvp.Value;

                int newChild = oldToCopy[child];
                Item newChildItem = copyToItem[newChild];
                if (oldToCopy.ContainsKey(parent))
                {
                    int newParent = oldToCopy[parent];
                    Item itemParent = copyToItem[newParent];
                    newChildItem.transform.parent = itemParent.transform;

                    TableSeat seat = newChildItem.GetComponent<TableSeat>();
                    Table table = itemParent.GetComponent<Table>();
                    if (seat == null || table == null)
                    {
                        continue;
                    }

                    // Seats attached to a table are deselected, so only the table stays selected.
                    selectionManager.Deselect(newChildItem);
                    seat.Attach(table);
                    
                    changedTables.Add(table);
                }
            }

            // Each table's collider is rebuilt after its seats were attached, with collision on
            // only for the update and off again for the preview.
            foreach (Table table in changedTables)
            {
                table.Placeable.EnableCollision();
                table.Placeable.UpdateCollider();
                table.Placeable.DisableCollision();
            }
            
            // With exactly one item, the wall measurement tracks that object; with several,
            // FollowCursor feeds it a point instead.
            if (tempClipboardItems.Count == 1)
            {
                wallMeasurementManager.PlacingObject = tempClipboardItems[0].gameObject;
            }
            
            // The coroutine runs in UniRx's update loop and stops on its own once tempState turns
            // false.
            tempState = true;
            MainThreadDispatcher.StartUpdateMicroCoroutine(FollowCursor(tempClipboardItems.Count > 1));
        }

        /// <summary>
        /// Commits the preview: items become real instances with collision, a pasted line gets a
        /// mesh collider, the temporary references are dropped without destroying the objects, and
        /// an undo step is recorded.
        /// </summary>
        private async UniTask FinalPasteItems()
        {
            // Stops any running blocked-position flash so it does not swap materials on the
            // committed items.
            colorSwitchState = false;
            
            // item specific stuff
            foreach (Item newItem in tempClipboardItems)
            {
                // The item is registered only here, so previews that are cancelled never reach the
                // instance manager.
                instanceManager.Add(newItem);

                Placeable placeable = newItem.GetComponent<Placeable>();
                if (placeable != null)
                {
                    placeable.EnableCollision();
                }

                // Child placeables such as attached seats had collision disabled during the
                // preview and are turned back on one by one.
                Placeable[] placeables = newItem.GetComponentsInChildren<Placeable>();
                foreach (Placeable p in placeables)
                {
                    if (p == null)
                    {
                        continue;
                    }

                    p.EnableCollision();
                }

                // Removes the selection tint that was applied at preview time.
                newItem.ResetMaterial();
            }

            if (tempClipboardLine != null)
            {
                var actualLine = tempClipboardLine;
                
                // The line is baked into its MeshFilter mesh, and that mesh becomes the collider,
                // so the pasted line can be hit like the original.
                actualLine.BakeMesh(actualLine.GetComponent<MeshFilter>().mesh);
                
                actualLine.GetComponent<MeshCollider>().sharedMesh = actualLine.GetComponent<MeshFilter>().mesh;
            }
            
            // cleanup
            tempClipboardItems.Clear();
            // Clears the wall-measurement state that the preview set.
            wallMeasurementManager.PlacingObject = null;
            wallMeasurementManager.MeasureFromPosition = null;
            tempState = false;
            // The references are dropped, not destroyed, so a later cancel cannot remove the label
            // or line that was just pasted.
            tempClipboardLabel = null;
            tempClipboardLine = null;
            // Pushed after all the state changes, so the undo snapshot contains the finished
            // paste.
            doUndoManager.Push();
        }

        /// <summary>
        /// Checks each top-level preview item against the surface under it and snaps it onto that
        /// surface. At the first invalid spot it flashes that item and returns false. Items before
        /// it have already moved, and an empty preview passes.
        /// </summary>
        private bool PosForClipboardItemsIsGood()
        {
            bool good = true;
            foreach (Item item in tempClipboardItems)
            {
                if (item == null)
                {
                    continue;
                }

                // Items whose parent chain holds an Item, such as seats on a copied table, follow
                // their parent and are not checked.
                if (item.transform.parent != null && item.transform.parent.GetComponentInParent<Item>() != null)
                {
                    continue;
                }

                Placeable placeable = item.GetComponent<Placeable>();
                if (placeable == null)
                {
                    // An item without a Placeable is logged and skipped, so it does not block the
                    // paste.
                    Debug.LogError($"{item} could not be pasted, because it does not have a placeable component.");
                    continue;
                }

                // Child collision is enabled only for the collider update and disabled again, so
                // the preview keeps ignoring the scene afterwards.
                Placeable[] childrenPlaceables = placeable.GetComponentsInChildren<Placeable>();
                foreach (Placeable p in childrenPlaceables)
                {
                    p.EnableCollision();
                }
                
                placeable.UpdateCollider();

                foreach (Placeable cp in childrenPlaceables)
                {
                    cp.DisableCollision();
                }

                // Saved so a parented item can keep its height after being snapped in XZ.
                float posYBeforeHit = item.transform.position.y;
                Surface surface = Surface.At(item.transform.position);

                // Validation stops at the first failure; later items are neither checked nor
                // snapped.
                if (!surface.IsPlaceable || !placeable.PositionIsValid(surface))
                {
                    SwitchColorNew(item);
                    
                    good = false;
                    
                    break;
                }

                // Snaps the item down onto the hit point of the surface below it.
                item.transform.position = surface.Hit.point;

                // The parent here is not an Item, so the item keeps its original y and only takes
                // the surface's XZ.
                if (item.transform.parent != null)
                {
                    item.transform.position = new Vector3(item.transform.position.x, posYBeforeHit,
                                                           item.transform.position.z);
                }

                // Placing onto a stackable surface makes the item a child of it.
                if (surface.IsStackable)
                {
                    item.transform.parent = surface.Stackable.transform;
                }
            }

            return good;
        }

        /// <summary>
        /// Moves the previews with the cursor once per frame while tempState holds: a label goes to
        /// the cursor's ground point, a line's start follows the cursor with a fixed span, and
        /// items move by the cursor's world delta since the last frame.
        /// </summary>
        private IEnumerator FollowCursor(bool updateWallmeasurePosition)
        {
            // The items were already centred on the cursor, so starting from the cursor's ground
            // point makes the first delta about zero.
            Vector3 oldPos = tempClipboardLine != null ? Vector3.zero : Vector3.Scale(cameraSystem.TopdownCamera.Camera.ScreenToWorldPoint(Input.mousePosition), new Vector3(1, 0, 1)); // the items start at the cursor
            Vector3 oldMouse = Input.mousePosition;

            if (tempClipboardLabel != null)
            {
                // A label preview takes priority over items and is placed directly at the cursor
                // rather than moved by deltas.
                while (tempState)
                {
                    Vector3 mousePos = cameraSystem.TopdownCamera.Camera.ScreenToWorldPoint(Input.mousePosition);
                    mousePos = new Vector3(mousePos.x, 0, mousePos.z);

                    tempClipboardLabel.transform.position = mousePos;

                    yield return null;
                }
            }
            else
            {
                while (tempState)
                {
                    // The line keeps its own heights: the start keeps its y, and the end takes the
                    // XZ of start plus the stored span.
                    if (tempClipboardLine != null)
                    {
                        Vector3 mousePos = cameraSystem.TopdownCamera.Camera.ScreenToWorldPoint(Input.mousePosition);
                        mousePos = new Vector3(mousePos.x, tempClipboardLine.GetPosition(0).y, mousePos.z);
                        
                        Vector3 diff = mousePos - oldPos;

                        tempClipboardLine.SetPosition(0, mousePos);
                        
                        Vector3 lineEnd = mousePos + tempLinePointsDist;

                        tempClipboardLine.SetPosition(1, new Vector3(lineEnd.x, tempClipboardLine.GetPosition(1).y, lineEnd.z));
                        
                        oldPos = mousePos;
                    }
                    else
                    {
                        Vector3 mousePos = cameraSystem.TopdownCamera.Camera.ScreenToWorldPoint(Input.mousePosition);
                        mousePos = new Vector3(mousePos.x, 0, mousePos.z);

                        Vector3 diff = mousePos - oldPos;
                        Vector3 actualMousePos = Input.mousePosition;
                        Vector3 mouseDiff = actualMousePos - oldMouse;

                        // With several items, MeasureFromPosition is shifted by the world delta
                        // when it already has a value and the mouse moved more than 10 screen
                        // pixels since the last frame; otherwise it snaps to the cursor's ground
                        // point.
                        if (updateWallmeasurePosition)
                        {
                            wallMeasurementManager.MeasureFromPosition = wallMeasurementManager.MeasureFromPosition.HasValue
                                                                             && mouseDiff.magnitude > 10.0f
                                                                                 ? wallMeasurementManager.MeasureFromPosition.Value + diff
                                                                                 : mousePos;
                        }
                        else
                        {
                            wallMeasurementManager.MeasureFromPosition = null;
                        }

                        // Destroyed previews are skipped so the loop keeps moving the rest.
                        foreach (Item item in tempClipboardItems)
                        {
                            if (item == null)
                            {
                                continue;
                            }

                            item.transform.position += diff;
                        }

                        oldMouse = actualMousePos;
                        oldPos = mousePos;
                    }

                    yield return null;
                }
            }
        }

        /// <summary>
        /// Shows a rejected spot: the item's non-sprite renderers switch to the blocked material
        /// tinted fuchsia, fade back toward their original colours, and then take the selected
        /// material again.
        /// </summary>
        private async void SwitchColorNew(Item item)
        {
            colorSwitchState = true;
            float timer = 0;
            
            // The colours are read before the swap, so cols holds only non-sprite renderers, in
            // renderer order.
            List<Renderer> rends = item.GetComponentsInChildren<Renderer>().ToList();
            List<Color> cols = new List<Color>();
            foreach (Renderer rend in rends)
            {
                if (rend is SpriteRenderer)
                {
                    continue;
                }
                cols.Add(rend.material.color);
                // Reading rend.material gives each renderer its own material instance, so tinting
                // one does not change the shared blocked material.
                rend.material = isBlockedMaterial;
                rend.material.color = Colors.Fuchsia;
            }

            Renderer[] rendsA = rends.ToArray();
            Color[] colsA = cols.ToArray();
            
            // The fade ends when paste mode ends or when any renderer meets the stop test; because
            // the flag is shared, the current pass still finishes the remaining renderers.
            while (tempState && colorSwitchState)
            {
                foreach (Renderer rend in rendsA)
                {
                    if (rend == null || rend is SpriteRenderer)
                    {
                        // Sprite renderers are dropped from rends as they are met, so IndexOf on
                        // the shrinking list lines up with colsA, which never had them.
                        rends.Remove(rend);
                        continue;
                    }

                    int index = rends.IndexOf(rend);
                    // Each step moves a channel a fraction of Time.deltaTime*10 toward the
                    // original. For example, at 60 fps the factor is about 0.167, so 0.2 toward
                    // 0.8 becomes 0.3.
                    float r = Mathf.Lerp(rend.material.color.r, colsA[index].r, Time.deltaTime * 10);
                    float g = Mathf.Lerp(rend.material.color.g, colsA[index].g, Time.deltaTime * 10);
                    float b = Mathf.Lerp(rend.material.color.b, colsA[index].b, Time.deltaTime * 10);
                    Color tempCol = new Color(r, g, b, colsA[index].a);
                    rend.material.color = tempCol;
                    // Each renderer step waits 10 ms and adds 0.01 to the timer, so the fade ends
                    // after at most 100 steps in total.
                    await UniTask.Delay(TimeSpan.FromSeconds(0.01f));
                    timer += 0.01f;
                    // The test passes when every channel is no more than 0.25 below its original,
                    // for example at least 0.55 for a target of 0.8, or when the timer reaches 1.
                    if (((tempCol.r >= colsA[index].r - 0.25f) 
                           && (tempCol.g >= colsA[index].g - 0.25f)
                           && (tempCol.b >= colsA[index].b - 0.25f))
                       || timer >= 1)
                    {
                        colorSwitchState = false;
                    }
                }
            }

            // The selected material is restored so the item looks like a normal preview again and
            // can be moved and retried.
            foreach (Renderer rend in rendsA)
            {
                if (rend == null || rend is SpriteRenderer)
                {
                    continue;
                }

                rend.material = isSelectedMaterial;
            }
        }
        
        /// <summary>
        /// The copy key takes priority over paste in the same frame, and paste is ignored while a
        /// preview already exists. A left click commits only if validation passes, and otherwise
        /// the cancel key ends paste mode.
        /// </summary>
        public async void Tick()
        {
            if (SmartKeys.GetUp.Copy)
            {
                CopyToNewClipboard();
            }
            else if (SmartKeys.GetUp.Paste && !tempState)
            {
                // Because Tick is async void, the click check below runs only after the preview is
                // fully built, possibly frames later.
                await CreateTempPasteItems();
            }

            if (Mouse.Button.GetUp.Left && IsInPasteMode())
            {
                bool good = PosForClipboardItemsIsGood();
                if (good)
                {
                    await FinalPasteItems();
                }
            }
            else if (SmartKeys.GetUp.CancelPlace && !avatarSystem.Avatar.mouseModeActive)
            {
                // Cancel is ignored while the avatar's mouse mode is active, so that key can serve
                // the avatar instead.
                DestroyTemporaryItems();
            }
        }

        /// <summary>
        /// Calls to this method compile away unless the DEBUG_CLIPBOARDMANAGER symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_CLIPBOARDMANAGER")]
        private static void Log(string msg)
        {
        }

        #region classes

        /// <summary>
        /// Immutable record of one copy, read by the paste step: parallel lists by index, plus
        /// per-component dictionaries keyed by the original item's InstanceID.
        /// </summary>
        private class ClipboardData
        {
            public readonly List<Item> ItemData;

            public readonly List<Vector3> ItemPositions;
            public readonly List<Quaternion> ItemRotations;

            public readonly Dictionary<int, int> ChildToParent;
            public readonly Dictionary<int, float> ModularSizeX;
            public readonly Dictionary<int, float> ModularSizeZ;

            public readonly Dictionary<int, Color> ColorableCol;
            public readonly Dictionary<int, Vector3> PlaceHolderScale;
            public readonly Dictionary<int, List<Texture2D>> PlaceHolderTextures;

            public readonly Dictionary<int, float> TableDistribution;
            public readonly Dictionary<int, float> TableOffset;
            public readonly Dictionary<int, int> TableSide;
            public readonly Dictionary<int, bool> CutleryOn;

            /// <summary>
            /// The parameter named modularSizeY fills ModularSizeZ; the copy step passes the Z
            /// scales to it.
            /// </summary>
            public ClipboardData(List<Item> itemData,
                                 List<Vector3> itemPositions,
                                 List<Quaternion> itemRotations,
                                 Dictionary<int, int> childToParent,
                                 Dictionary<int, float> modularSizeX,
                                 Dictionary<int, float> modularSizeY,
                                 Dictionary<int, Color> colorableCol,
                                 Dictionary<int, Vector3> placeHolderScale,
                                 Dictionary<int, List<Texture2D>> placeHolderTextures,
                                 Dictionary<int, float> tableDistribution,
                                 Dictionary<int, float> tableOffset,
                                 Dictionary<int, int> tableSide, 
                                 Dictionary<int, bool> cutleryOn)
            {
                this.ItemData = itemData;
                this.ItemPositions = itemPositions;
                this.ItemRotations = itemRotations;
                this.ChildToParent = childToParent;
                this.ModularSizeX = modularSizeX;
                this.ModularSizeZ = modularSizeY;
                this.ColorableCol = colorableCol;
                this.PlaceHolderScale = placeHolderScale;
                this.PlaceHolderTextures = placeHolderTextures;
                this.TableDistribution = tableDistribution;
                this.TableOffset = tableOffset;
                this.TableSide = tableSide;
                this.CutleryOn = cutleryOn;
            }
        }

        /// <summary>
        /// Holds only the text of the copied label; a paste creates a new label with it.
        /// </summary>
        private class LabelClipboardData
        {
            public readonly string text;

            public LabelClipboardData(string text)
            {
                this.text = text;
            }
        }

        /// <summary>
        /// The two endpoint positions of the copied measurement line, taken from its points 0 and
        /// 1.
        /// </summary>
        private class MeasureClipboardData
        {
            public readonly Vector3 start;
            public readonly Vector3 end;

            public MeasureClipboardData(Vector3 start, Vector3 end)
            {
                this.start = start;
                this.end = end;
            }
        }

        #endregion
    }
}
