/*
 * Applies rotations and resizes to the current selection, read from SelectionManager. Per-axis
 * Euler rotation and resizing go to every Rotateable or ModularSize component found under each
 * selected item. Step rotation, requested by a caller or by the mouse wheel while the rotation
 * modifier is held, acts on Placeable roots instead. During placement only the placement gizmo
 * turns. Otherwise each eligible placeable stores its transform and rotates alone, or around the
 * group's shared center when Shift is held, and all are rolled back if any ends in an invalid
 * position unless Left Alt is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Model.Items;
using Model.Placement;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using UnityEngine;
using UniRx;

namespace Manager
{
    public class TransformationManager : Zenject.IInitializable, IDisposable
    {
        private readonly SelectionManager selectionManager;
        private readonly MouseWheelSystem mouseWheelSystem;
        private readonly PlacementManager placementManager;
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        /// <summary>
        /// Constructor used by Zenject; the parameterless one below leaves all three dependencies
        /// unset.
        /// </summary>
        [Zenject.Inject]
        protected TransformationManager(
            SelectionManager selectionMgr
            , MouseWheelSystem mouseWheelSys
            , PlacementManager placementMgr)
        {
            selectionManager = selectionMgr;
            mouseWheelSystem = mouseWheelSys;
            placementManager = placementMgr;
        }

        public TransformationManager()
        {
        }

        public void Initialize()
        {
            // Only wheel events arriving while SmartKeys.Modifier.Rotation is true reach
            // RotateMousewheel; the modifier is read per event.
            mouseWheelSystem.OnMouseWheelRotated
                .Where(_ => SmartKeys.Modifier.Rotation)
                .Subscribe(RotateMousewheel);
        }

        public void RotateSelectedEulerX(float angle)
        {
            // Each selected item can contribute several Rotateables, since children are searched
            // too; each one is rotated by the same angle.
            foreach (Rotateable rotateable in GetSelectedRotateables())
            {
                rotateable.RotateEulerX(angle);
            }
        }

        public void RotateSelectedEulerY(float angle)
        {
            foreach (Rotateable rotateable in GetSelectedRotateables())
            {
                rotateable.RotateEulerY(angle);
            }
        }

        public void RotateSelectedEulerZ(float angle)
        {
            foreach (Rotateable rotateable in GetSelectedRotateables())
            {
                rotateable.RotateEulerZ(angle);
            }
        }

        public void ResizeSelectedX(float sizeX)
        {
            // As with rotation, every ModularSize under each selected item receives the same size
            // value.
            foreach (ModularSize resizeable in GetSelectedResizeables())
            {
                resizeable.ResizeItemX(sizeX);
            }
        }

        public void ResizeSelectedY(float sizeY)
        {
            foreach (ModularSize resizeable in GetSelectedResizeables())
            {
                resizeable.ResizeItemY(sizeY);
            }
        }

        private IEnumerable<Rotateable> GetSelectedRotateables()
        {
            // Lazy, so the selection is read at the moment the caller enumerates.
            return selectionManager.SelectedItems()
                .SelectMany(item => item.GetComponentsInChildren<Rotateable>())
                .Where(r => r != null);
        }

        private IEnumerable<ModularSize> GetSelectedResizeables()
        {
            return selectionManager.SelectedItems()
                .SelectMany(item => item.GetComponentsInChildren<ModularSize>())
                .Where(r => r != null);
        }

        public void RotateSelection(bool clockwise, float speed)
        {
            if (placementManager.IsPlacing)
            {
                // While an object is being placed the selection is ignored and only the gizmo's
                // Placeable turns.
                placementManager.ObjectGizmo.GetComponent<Placeable>().Rotate(clockwise, speed);
                return;
            }

            // Items without a Placeable and those with a MoveSliderWall are excluded from step
            // rotation.
            var selectedObjects = selectionManager.SelectedItems()
                .Select(i => i.GetComponent<Placeable>())
                .Where(p => p != null && p.GetComponent<MoveSliderWall>() == null);

            // Skip child items whose parent item is selected as well
            selectedObjects = selectedObjects.Where(p => !IsParentItemSelected(p));

            // Materialized once so storing, rotating, validating and rolling back all act on the
            // same set; re-enumerating the lazy query would rebuild it from the selection each
            // time.
            var selected = selectedObjects as Placeable[] ?? selectedObjects.ToArray();

            if (UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift))
            {
                // Shift rotates the group around the center of their positions instead of each
                // placeable about itself.
                var pivot = FindXYCenter(selected);

                foreach (Placeable placeable in selected)
                {
                    // The transform is stored before rotating so RollbackTransform below can
                    // restore it.
                    placeable.StoreTransform();
                    placeable.RotateAround(pivot, clockwise, speed);
                }
            }
            else
            {
                foreach (Placeable placeable in selected)
                {
                    // Rotate the object first and then check if we have another overlapping item
                    placeable.StoreTransform();
                    placeable.Rotate(clockwise, speed);
                }
            }

            // Holding Left Alt skips validation, keeping the rotation even when positions are
            // invalid.
            if (!UnityEngine.Input.GetKey(KeyCode.LeftAlt))
            {
                // True when at least one placeable is in an invalid position; rotation is
                // all-or-nothing, so one conflict rolls back the whole group.
                var canRotate = selected.Any(placeable => !placeable.PositionIsValid());

                if (!canRotate)
                {
                    return;
                }

                // If we can't really rotate, roll back everything
                foreach (Placeable placeable in selected)
                {
                    placeable.RollbackTransform();
                }
            }
            
        }

        private bool IsParentItemSelected(Placeable p)
        {
            // Starts from the parent so the placeable's own Item is not found;
            // GetComponentInParent then searches the parent and its ancestors, so any selected
            // ancestor item excludes this child.
            var parent = p.transform.parent;
            if (parent != null)
            {
                var parentItem = parent.gameObject.GetComponentInParent<Main.Galmeno.Application.Model.Behaviour.Item>();
                if (parentItem != null && selectionManager.IsSelected(parentItem))
                {
                    return true;
                }
            }
            return false;
        }

        public void RotateMousewheel(float t)
        {
            // Same as rotateselection but we get the input from the mouse wheel
            if (placementManager.IsPlacing)
            {
                // The wheel delta's sign picks the direction and its size scales the speed: t =
                // -0.2 gives clockwise false and speed 150 * 0.2 = 30.
                placementManager.ObjectGizmo.GetComponent<Placeable>().Rotate(t > 0, 150 * Math.Abs(t));
                return;
            }

            // Same filtering as RotateSelection, materialized into a list for the same reason.
            var selected = selectionManager.SelectedItems()
                .Select(i => i.GetComponent<Placeable>())
                .Where(p => p != null && p.GetComponent<MoveSliderWall>() == null)
                // Skip child items whose parent item is selected as well
                .Where(p => !IsParentItemSelected(p))
                .ToList();

            if (UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift))
            {
                var pivot = FindXYCenter(selected);

                foreach (Placeable placeable in selected)
                {
                    placeable.StoreTransform();
                    placeable.RotateAround(pivot, t > 0, 150 * Math.Abs(t));
                }
            }
            else
            {
                foreach (Placeable placeable in selected)
                {
                    // Rotate the object first and then check if we have another overlapping item
                    placeable.StoreTransform();
                    placeable.Rotate(t > 0, 150 * Math.Abs(t));
                }
            }

            if (!UnityEngine.Input.GetKey(KeyCode.LeftAlt))
            {
                var canRotate = selected.Any(placeable => !placeable.PositionIsValid());

                if (!canRotate)
                {
                    return;
                }

                // If we can't really rotate, roll back everything
                foreach (Placeable placeable in selected)
                {
                    placeable.RollbackTransform();
                }
            }
        }
        
        /// <summary>
        /// Returns the midpoint of the positions' bounding rectangle on X and Z, keeping the first
        /// element's Y; for (0,1,0), (4,2,2) and (2,0,-2) it gives (2,1,0). An empty input returns
        /// Vector3.zero.
        /// </summary>
        public static Vector3 FindXYCenter(IEnumerable<Placeable> placeables)
        {
            var p = placeables as Placeable[] ?? placeables.ToArray();
            if (p.Length == 0)
                return Vector3.zero;
            var firstpos = p[0].transform.position;
            float minX = firstpos.x, maxX = minX, minZ = firstpos.z, maxZ = minZ;
            for (int i = 1; i < p.Length; i++)
            {
                var pos = p[i].transform.position;
                // The else-if is enough because min and max start equal at the first position, so
                // a value below the minimum cannot also exceed the maximum.
                if (pos.x < minX)
                    minX = pos.x;
                else if (pos.x > maxX)
                    maxX = pos.x;
                if (pos.z < minZ)
                    minZ = pos.z;
                else if (pos.z > maxZ)
                    maxZ = pos.z;
            }

            float x = (minX + maxX) / 2;
            float z = (minZ + maxZ) / 2;
            return new Vector3(x, firstpos.y, z);
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
