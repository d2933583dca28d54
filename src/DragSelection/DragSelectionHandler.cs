/*
 * Turns pointer input on a top-down view into selection, marquee selection, placement, avatar
 * teleporting, drag-moving of picked-up objects and camera panning. Start subscribes handlers to
 * the left, right and middle pointer streams of a PointerTrigger. A left drag runs BeginDrag, then
 * Drag, then EndDrag: BeginDrag collects selected placeables and unlocked walls into two lists,
 * Drag moves them by the pointer's offset on a horizontal plane, and EndDrag puts them down. When
 * both lists are empty the same drag instead draws and applies a marquee. Put-down attaches table
 * seats to nearby tables, rolls the other placeables back if any lands in an invalid spot, and
 * pushes an undo step, while losing application focus rolls the pick-up back.
 */
using System.Collections.Generic;
using System.Linq;
using DragSelection.Rx;
using DragSelection.Rx.Events;
using Infrastructure.Layers;
using JetBrains.Annotations;
using Model.Behaviour;
using Model.Placement;
using Plugins.Spaghetti.GalreVik.Behaviour;
using RenderHeads.Media.AVProVideo;
using Systems;
using Systems.ExitPaths.Visualization;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Plugins.Spaghetti.GalreVik.Util.SmartKeys.SmartKeys;
using Component = UnityEngine.Component;
using Item = Main.Galmeno.Application.Model.Behaviour.Item;
using Mask = Infrastructure.Layers.Mask;
using Vector3 = UnityEngine.Vector3;

namespace DragSelection
{
	/// <summary>
	/// Needs a PointerTrigger on the same object, read in Start, and a RectTransform, which Inject
	/// hands to the marquee as its parent.
	/// </summary>
	public class DragSelectionHandler : MonoBehaviour, IPointerUpHandler
	{
		/// <summary>
		/// Placeables moving with the current left drag. It is filled in PickupPlaceables and
		/// emptied by PutDownPlaceables or OnFocusLoss; when it and pickedUpWalls are both empty, a
		/// drag is a marquee.
		/// </summary>
		private List<Placeable> pickedUpPlaceables = new List<Placeable>();
		/// <summary>
		/// Walls picked up with the drag. Only walls without LockedPosition are kept, and they are
		/// shifted by a delta rather than set to a position.
		/// </summary>
		private List<MoveSliderWall> pickedUpWalls = new List<MoveSliderWall>();
 		private MarqueeTool marqueeTool;
		/// <summary>
		/// Horizontal plane (normal up) that pointer rays are intersected with to turn screen
		/// movement into world movement.
		/// </summary>
		private Plane dragPlane = new Plane
		{
			distance = 0.0f,
			normal = Vector3.up
		};
		/// <summary>
		/// World point where the pick-up press ray met dragPlane; DragPlaceables subtracts it from
		/// the current hit to get the drag offset.
		/// </summary>
		private Vector3 pickedUpPlaceablesAt;

		private Manager.SelectionManager selectionManager;
		private Manager.PlacementManager placementManager;
		private Manager.CameraSystem cameras;
		private Manager.DoUndoManager doUndoManager;
		private DetailViewSystem detailViewSystem;
		private AvatarSystem avatarSystem;
		private UnsavedChangesSystem unsavedChangesSystem;
		private Manager.WallMeasurementManager wallMeasuremenManager;
		
		/// <summary>
		/// Besides storing the services, reparents the marquee image under this object with
		/// worldPositionStays false, so the image is laid out in this RectTransform's space.
		/// </summary>
		[Inject, UsedImplicitly]
		private void Inject(Manager.SelectionManager selectionMgr,
		                    Manager.PlacementManager placementMgr,
		                    [Inject(Id = "MarqueeSelectionImageID")] Image selectionBoxImage,
                            MarqueeTool marqueeTl,
		                    Manager.CameraSystem cameraSys,
                            Manager.DoUndoManager doundoMgr,
                            DetailViewSystem detailviewSys,
                            AvatarSystem avatarSys,
							UnsavedChangesSystem unsavedChangesSys,
							Manager.WallMeasurementManager wallMeasuremenManager)
		{
			selectionManager = selectionMgr;
			placementManager = placementMgr;
			cameras = cameraSys;
			marqueeTool = marqueeTl;
			doUndoManager = doundoMgr;
			detailViewSystem = detailviewSys;
			avatarSystem = avatarSys;
			unsavedChangesSystem = unsavedChangesSys;
			this.wallMeasuremenManager = wallMeasuremenManager;
            selectionBoxImage.GetComponent<RectTransform>().SetParent(gameObject.transform, false);
			marqueeTool.ParentRectTransform = GetComponent<RectTransform>();
		}
		
		private void Start()
		{
			var handle = GetComponent<PointerTrigger>();
			
			// AddTo(this) ties each subscription to this component's GameObject, so the
			// subscriptions are disposed when it is destroyed.
			handle.LeftPointer.OnPointerBeginDragAsObservable.Subscribe(HandleLeftPointerBeginDrag).AddTo(this);
			handle.LeftPointer.OnPointerDragAsObservable.Subscribe(HandleLeftPointerDrag).AddTo(this);
			handle.LeftPointer.OnPointerEndDragAsObservable.Subscribe(HandleLeftPointerEndDrag).AddTo(this);
			handle.LeftPointer.OnPointerUpAsObservable.Subscribe(HandleLeftPointerUp).AddTo(this);

			handle.RightPointer.OnPointerUpAsObservable.Subscribe(HandleRightPointerUp).AddTo(this);

			// Only right and middle drags pan the camera, and only while DragCamera holds. The
			// left-drag handlers return early under the same modifier.
			handle.RightPointer.OnPointerDragAsObservable.Merge(handle.MiddlePointer.OnPointerDragAsObservable)
				.Where(e => Modifier.DragCamera)
				.Subscribe(MoveCamera)
				.AddTo(this);
		}

		private void HandleLeftPointerEndDrag(PointerEndDragEvent e)
		{
			// Hidden before any branch, so the marquee never stays on screen after a drag.
			marqueeTool.Hide();
			// With DragCamera held and nothing picked up there is nothing to finish; objects
			// picked up before the modifier came on are still put down below.
			if (Modifier.DragCamera && pickedUpPlaceables.Count == 0 && pickedUpWalls.Count == 0)
				return;

			if (placementManager.IsPlacing)
				marqueeTool.Place(e);
			else if (pickedUpPlaceables.Count == 0 && pickedUpWalls.Count == 0)
				marqueeTool.Select(e);
			else
				PutDownPlaceables();
			// Clears the measurement targets set during BeginDrag and Drag, so measuring ends with
			// the drag.
			wallMeasuremenManager.PlacingObject = null;
			wallMeasuremenManager.MeasureFromPosition = null;
		}

		private void HandleLeftPointerDrag(PointerDragEvent e)
		{
			if (Modifier.DragCamera)
				return;

			// The marquee spans from the original press position to the current one, so the box
			// stays anchored where the pointer went down.
			if (pickedUpPlaceables.Count == 0 && pickedUpWalls.Count == 0)
				marqueeTool.Span(e.PointerDown.Event.Position, e.Event.Position);
			else if (!placementManager.IsPlacing)
					DragPlaceables(e);
			// With more than one placeable, measuring starts from their XY center instead of from
			// a single object.
			if (pickedUpPlaceables.Count > 1 && wallMeasuremenManager.Enabled)
			{
				wallMeasuremenManager.PlacingObject = null;
				Vector3 center = Manager.TransformationManager.FindXYCenter(pickedUpPlaceables);
				wallMeasuremenManager.MeasureFromPosition = new System.Nullable<Vector3>(center);
			}
		}

		private void HandleLeftPointerBeginDrag(PointerBeginDragEvent e)
		{
			if (Modifier.DragCamera)
				return;
			// In placement mode nothing is picked up, so the lists stay empty and the marquee is
			// shown.
			if (!placementManager.IsPlacing)
				PickupPlaceables(e);
			if (pickedUpPlaceables.Count == 1)
            {
	            wallMeasuremenManager.PlacingObject = pickedUpPlaceables[0].gameObject;
            }
			if (pickedUpPlaceables.Count == 0 && pickedUpWalls.Count == 0)
                marqueeTool.Show();
		}

		private void HandleLeftPointerUp(PointerUpEvent e)
		{
			// A release that ended a drag was already handled by EndDrag, so only releases without
			// a drag count as clicks.
			if (e.Dragged || Modifier.DragCamera)
				return;
			
			if (!placementManager.IsPlacing)
			{
				if (Modifier.Teleport)
				{
					TeleportPlayer(e);
				}
				else
				{
					Select(e);
				}
			}
			else
				Place(e);
		}

		/// <summary>
		/// Right click on empty space clears the selection (unless Union). Outside placement mode,
		/// a hit on an Item opens its detail view, and a hit under an EmergencyExitButton triggers
		/// its right click; one hit can do both.
		/// </summary>
		private void HandleRightPointerUp(PointerUpEvent pointerUpEvent)
		{
			var hitInfo = cameras.TopdownCamera.Raycast(pointerUpEvent.Event.Position, Mask.Clickable, 1000f);
			
			if (hitInfo.transform != null)
			{
				if (!placementManager.IsPlacing)
				{
					if(hitInfo.transform.gameObject.GetComponentInParent<Item>())
					{
						ShowDetailItemView(hitInfo.transform.gameObject);
					}
					var clickable = hitInfo.transform.gameObject.GetComponentInParent<EmergencyExitButton>();
					if( clickable == null)
						return;
					clickable.TriggerClickRight();
				}
			}
			else
			{
				DeselectAll();
			}
		}

		private void TeleportPlayer(PointerUpEvent e)
		{
			// Uses the walkable mask; hits under a ProhibitTeleport parent are ignored, and the
			// 0.001 lift places the avatar just above the hit surface.
			var hitInfo = cameras.TopdownCamera.Raycast(e.Event.Position, Mask.Walkable, 1000f);
			if (hitInfo.transform == null)
				return;
			if (hitInfo.transform.GetComponentInParent<ProhibitTeleport>())
				return;
			avatarSystem.TeleportAvatar(hitInfo.point + Vector3.up * 0.001f);
		}

		private void Place(PointerUpEvent e)
		{
			// Places only when the ray hits the Placeable mask within 1000 units; a miss places
			// nothing.
			var hitInfo = cameras.TopdownCamera.Raycast(e.Event.Position, Mask.Placeable,1000f);
			if (hitInfo.transform == null)
			{
				Ray r = this.cameras.TopdownCamera.Camera.ScreenPointToRay(e.Event.Position);
				RaycastHit rhit;
				Physics.Raycast(r.origin, r.direction, out rhit);
				return;
			}
			placementManager.PlaceItem(hitInfo.point);
		}
		
		/// <summary>
		/// Losing focus aborts any pick-up and puts the objects back where they were.
		/// </summary>
		private void OnApplicationFocus(bool hasFocus)
		{
			if (!hasFocus)
			{
				OnFocusLoss();
			}
		}

		private void PickupPlaceables(PointerBeginDragEvent e)
		{
			var hitInfo = cameras.TopdownCamera.Raycast(e.PointerDown.Event.Position, Mask.Clickable, 1100f);
			if (hitInfo.transform == null)
				return;

			var clickedItem = hitInfo.transform.gameObject.GetComponentInParent<Item>();
			// Dragging an unselected item first selects it, replacing the selection unless Union
			// holds. Dragging an already selected item moves the whole selection.
			if (clickedItem != null && !selectionManager.IsSelected(clickedItem))
			{
				if (!Modifier.Union)
					selectionManager.DeselectAllExcept(clickedItem);
				selectionManager.Select(clickedItem);
			}

			var items = selectionManager.SelectedItems().ToArray();
			// Walls are left out here because they are handled separately. Children whose parent
			// item is also selected are left out as well, since Unity moves child transforms with
			// their parent.
			pickedUpPlaceables = items
				.Where(NotNull)
				.Select(i => i.GetComponent<Placeable>())
				.Where(p => p != null &&
				            p.GetComponent<MoveSliderWall>() == null && 
				            ParentIsNotSelected(p))
				.ToList();

			// The stored transform is what RollbackTransform restores; collision is disabled for
			// the length of the drag.
			foreach (Placeable placeable in pickedUpPlaceables)
			{
				placeable.StoreTransform();
				placeable.DisableCollision();
			}
			
			foreach (Item item in items)
				item.UpdateLayersForIconUse(item.gameObject);

			pickedUpWalls = items
				.Select(p => p.GetComponent<MoveSliderWall>())
				.Where(p => p != null && !p.LockedPosition)
				.ToList();
			foreach (MoveSliderWall wall in pickedUpWalls)
			{
				wall.StartMove();
			}

			dragPlane.distance = pickedUpPlaceablesAt.y;
			var r = cameras.TopdownCamera.Camera.ScreenPointToRay(e.PointerDown.Event.Position);
			// If the ray misses the plane, pickedUpPlaceablesAt keeps its previous value.
			if (dragPlane.Raycast(r, out float dist))
			{
				pickedUpPlaceablesAt = r.GetPoint(dist);
			}
		}

		private void PutDownPlaceables()
		{
			// Seats that attach to a table are handled there; only the returned placeables go
			// through the checks below.
			var notOnTable = PutDownTableSeats();

			// A single invalid position rolls back every returned placeable, keeping the group's
			// layout intact. Validity is only checked while the DisableCollision modifier is off.
			bool hasInvalidPosition = false;
			for (int i = 0; i < notOnTable.Count; ++i)
			{
				var placeable = notOnTable[i];
				if (placeable == null)
					continue;

				placeable.EnableCollision();

				var arcadeMachineScreen = placeable.GetComponent<Item>();
				if (arcadeMachineScreen != null)
				{
					arcadeMachineScreen.UpdateLayersForIconUse(arcadeMachineScreen.gameObject);
				}

				// Players with a non-empty media path get their ApplyToMaterial child
				// force-updated after the move.
				var mediaPlayer = placeable.GetComponent<MediaPlayer>();
				if (mediaPlayer != null && !string.IsNullOrEmpty(mediaPlayer.MediaPath.Path))
				{
					mediaPlayer.GetComponentInChildren<ApplyToMaterial>().ForceUpdate();
				}

				if (!Modifier.DisableCollision && !placeable.PositionIsValid())
					hasInvalidPosition = true;
			}

			if (hasInvalidPosition)
			{
				foreach (Placeable placeable in notOnTable)
					placeable.RollbackTransform();
			}
			
			pickedUpPlaceables.Clear();

			foreach (var item in pickedUpWalls.Where(NotNull))
				item.StopMove();
			pickedUpWalls.Clear();
			
			// One undo step per drop, pushed after walls have stopped moving, and the scene is
			// then marked as having unsaved changes.
			doUndoManager.Push();

			unsavedChangesSystem.SetDirty();
		}

		/// <summary>
		/// Unlike PutDownPlaceables, this restores every placeable unconditionally and pushes no
		/// undo step.
		/// </summary>
		private void OnFocusLoss()
		{
			foreach (var item in pickedUpWalls.Where(NotNull))
				item.StopMove();
			
			foreach (var placeable in pickedUpPlaceables.Where(NotNull))
			{
				placeable.EnableCollision();
				placeable.RollbackTransform();
			}
			
			pickedUpPlaceables.Clear();
			pickedUpWalls.Clear();
		}

		/// <summary>
		/// Returns the placeables that still need ordinary put-down: non-seats, plus seats that
		/// found no table with free slots.
		/// </summary>
		private List<Placeable> PutDownTableSeats()
		{
			List<Placeable> notOnTable = new List<Placeable>();

			List<TableSeat> seats = new List<TableSeat>();
			List<Table> tables = new List<Table>();

			foreach (var placeable in pickedUpPlaceables.Where(NotNull))
			{
				var seat = placeable.GetComponent<TableSeat>();
				if (seat == null)
				{
					notOnTable.Add(placeable);
					continue;
				}
				
				seats.Add(seat);
				
				// Find underlying table
				var seatPos = seat.transform.position;
				// The ray starts 5 units above the seat and is 6 units long, so it reaches 1 unit
				// below the seat and hits only the Selectable layer.
				var ray = new Ray(seatPos + 5f * Vector3.up, Vector3.down);
				Physics.Raycast(ray, out var hit, 6f, (int) Mask.Selectable);
				if (hit.transform != null)
				{
					var table = hit.transform.GetComponentInParent<Table>();
					if (table != null && table.TableSpawner.FreeSlots() != 0)
					{
						tables.Add(table);
					}
					else if (table != null && table.TableSpawner.FreeSlots() == 0)
					{
						// do nothing
						continue;
					}
				}
			}

			// No table seats are going down, just return
			if (seats.Count == 0)
				return pickedUpPlaceables;

			// If we didn't find any tables, skip the more advanced placement code
			if (tables.Count == 0)
			{
				// No candidate table was found, so every seat is treated as an ordinary placeable.
				notOnTable.AddRange(seats.Select(s => s.GetComponent<Placeable>()));
				return notOnTable;
			}

			// Measure table-party seat distances
			var seatToTableDistances = new float[seats.Count, tables.Count];
			// Rows are seats and columns are tables; a table appears in more than one column when
			// it lies under several seats.
			for (int i = 0; i < seats.Count; ++i)
			{
				for (int j = 0; j < tables.Count; ++j)
				{
					var table = tables[j];
					var seat = seats[i];
					var distance = Vector3.Distance(table.transform.position, seat.transform.position);
					seatToTableDistances[i, j] = distance;
				}
			}
			
			// Greedily find the seats that are closest to tables...
			List<Table> modifiedTables = new List<Table>();
			// Greedy pass: each seat takes the nearest table that still has free slots, checking
			// FreeSlots again for every seat. For example, a seat 1.2 from table A and 3.0 from
			// table B picks A unless A has no free slots left.
			for (int seatIdx = 0; seatIdx < seats.Count; ++seatIdx)
			{
				TableSeat seat = seats[seatIdx];
				
				Table bestFit = null;
				float bestFitValue = float.MaxValue;

				for (int tableIdx = 0; tableIdx < tables.Count; ++tableIdx)
				{
					var table = tables[tableIdx];
					var dist = seatToTableDistances[seatIdx, tableIdx];
					if (table.TableSpawner.FreeSlots() == 0)
						continue;

					if (dist >= bestFitValue)
						continue;

					bestFit = table;
					bestFitValue = dist;
				}

				if (bestFit != null)
				{
					// Re-parent
					var placeable = seat.GetComponent<Placeable>();
					// Collision is re-enabled here because attached seats never reach the loop in
					// PutDownPlaceables.
					placeable.EnableCollision();
					seat.Attach(bestFit);

					modifiedTables.Add(bestFit);
				}
				else
				{
					notOnTable.Add(seat.GetComponent<Placeable>());
				}
			}

			// ...and trigger table re-arranges
			foreach (var modifiedTable in modifiedTables)
			{
				// A table listed more than once in modifiedTables repeats these three calls.
				modifiedTable.TableSpawner.RearrangeSeats();
				modifiedTable.Placeable.UpdateCollider();
				modifiedTable.CutlerySpawner.TryRespawn();
			}
			
			return notOnTable;
		}

		private void DragPlaceables(PointerDragEvent e)
		{
			Ray r = cameras.TopdownCamera.Camera.ScreenPointToRay(e.Event.Position);
			// If the ray misses the plane this frame, the objects stay where they are.
			if (!dragPlane.Raycast(r, out var dist)) return;
			var p = r.GetPoint(dist);
			
			// Example: a pick-up point of (2,0,3) and a current hit of (5,0,3) give a delta of
			// (3,0,0).
			Vector3 delta = p - pickedUpPlaceablesAt;
			
			foreach (var placeable in pickedUpPlaceables.Where(NotNull).Where(ParentIsNotSelected)) {
				// Each frame adds the whole offset since the drag start to LastState.Position
				// instead of a per-frame step.
				placeable.MoveTo(placeable.LastState.Position + delta);
			}
			
			foreach (var placeable in pickedUpWalls.Where(NotNull)) {
				// Walls receive the same delta through Move.
				placeable.Move(delta);
			}
		}

		/// <summary>
		/// Uses Unity's overloaded != so destroyed components also count as null.
		/// </summary>
		private bool NotNull(Component component)
		{
			return component != null;
		}

		/// <summary>
		/// True for root objects and for objects with no Item in the parent chain; false only when
		/// the parent Item is selected.
		/// </summary>
		private bool ParentIsNotSelected(Placeable p)
		{
			if (p.transform.parent == null)
				return true;

			// If we're not yet a child, accept this movement
			var parentItem = p.transform.parent.gameObject.GetComponentInParent<Item>();
			if (parentItem == null)
				return true;
			
			// If we're a child of our pickup target - don't move them
			return !selectionManager.IsSelected(parentItem);
		}
		
		private void DeselectAll()
		{
			if (Modifier.Union)
                return;
			selectionManager.DeselectAll();
		}

		private void Select(PointerUpEvent e)
		{
			var hitInfo = cameras.TopdownCamera.Raycast(e.Event.Position, Mask.Clickable, 1000f);
			
			if (hitInfo.transform == null)
			{
				if (Modifier.Union)
					return;
				selectionManager.DeselectAll();
				return;
			}

			var clickable = hitInfo.transform.GetComponent<Clickable>();
			if (clickable != null)
			{
				clickable.Click();
				return;
			}
			
			Item item = null;
			var hitTransform = hitInfo.transform;

			// A hit on the SelectableIcon layer is redirected to the icon's parent, and the Item
			// is then searched for in its children.
			if (hitTransform.gameObject.layer == LayerMask.NameToLayer("SelectableIcon"))
			{
				hitTransform = hitTransform.gameObject.transform.parent.transform;
			}
			
			
			if (hitTransform)
			{
				item = hitTransform.GetComponentInChildren<Item>();
			}

			if (item != null)
			{
				UnityEngine.Debug.Log($"Found item {item}");

				// Clicking a selected item: with Union it is toggled off; otherwise a
				// multi-selection narrows to it, and a sole selection is cleared. Clicking an
				// unselected item adds it with Union, or replaces the selection without it.
				if (selectionManager.IsSelected(item))
				{
					if (Modifier.Union)
						selectionManager.Deselect(item);
					else
					{
						if (selectionManager.Count > 1)
							selectionManager.DeselectAllExcept(item);
						else
							selectionManager.Deselect(item);
					}
				}
				else
				{
					if (Modifier.Union)
						selectionManager.Select(item);
					else
					{
						selectionManager.DeselectAll();
						selectionManager.Select(item);
					}
				}
			}
			else
			{
				// A hit that is neither a Clickable nor an Item falls back to an emergency exit
				// button in its parents.
				var emergencyExitButton = hitInfo.transform.gameObject.GetComponentInParent<EmergencyExitButton>();
				if(emergencyExitButton == null)
					return;
				emergencyExitButton.TriggerClickLeft();
			}
		}
		
		private void ShowDetailItemView(GameObject go)
		{
			var item = go.GetComponentInParent<Item>();
			if (item == null)
				return;
			// The item is added to the selection without clearing other selected items.
			selectionManager.Select(item);
			detailViewSystem.Show(item);
		}

		private void MoveCamera(PointerDragEvent e)
		{
			// InvertCameraDrag flips the sign of the pointer delta before the camera moves.
			Vector2 delta = cameras.TopdownCamera.InvertCameraDrag ? e.Event.Delta * -1 : e.Event.Delta;
			cameras.TopdownCamera.Move(delta);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
		}

		/// <summary>
		/// Calls to this method are compiled out unless DEBUG_DRAGSELECTIONHANDLER is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_DRAGSELECTIONHANDLER")]
		private static void Log(string msg)
		{
		}
	}
}
