/*
 * Manages text labels on the top-down plan. Once IsSelected is set, the next left-mouse press
 * creates a label at the cursor. A released left click picks the label under the pointer through a
 * UI raycast, and the delete hotkey destroys the picked label unless the user is typing or using
 * other UI. Labels come from a prefab loaded from Resources and are parented under the scene
 * object named "Labels", whose canvas is set to render with the top-down camera. Creating a label
 * with the mouse records an undo snapshot; creating one from text and a position does not.
 */
using System.Collections.Generic;
using System.Linq;
using Plugins.GalreVik.Cursors;
using Plugins.Spaghetti.GalreVik.UI.Systems;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using TMPro;
using Infrastructure.ReactiveBindings;
using Main.Galmeno.Application.Model.Behaviour;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using UniRx;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using Zenject.San;
using Object = UnityEngine.Object;

namespace Manager
{
    public class LabelManager : ITickable
    {
        public CursorSystem cursorSystem { get; private set; }

        /// <summary>
        /// Loaded once in the constructor; it is null if the resource is missing or is not a
        /// GameObject.
        /// </summary>
        private Transform labelPrefab;
        /// <summary>
        /// Found by name on first creation and then cached; the "Labels" object must exist in the
        /// scene at that point.
        /// </summary>
        private Transform labelParent;

        public List<Label> Labels { get; private set; } = new List<Label>();
        /// <summary>
        /// Arms the next left press to place a label; it is cleared after placement or by a right
        /// click.
        /// </summary>
        public bool IsSelected { get; set; }
        private UIInteractingSystem uiInteractingSystem;
        private CameraSystem cameraSystem;

        /// <summary>
        /// The label that Delete acts on; it is cleared when a left click hits no label.
        /// </summary>
        public Label selectedLabel;
        private DoUndoManager doUndoManager;
        private SelectionManager selectionManager;

        [Inject]
        private LabelManager(UIInteractingSystem uiInteractingSystem, CameraSystem cameraSystem, CursorSystem cursorSystem,
            DoUndoManager doUndoManager, SelectionManager selectionManager)
        {
            this.uiInteractingSystem = uiInteractingSystem;
            this.cameraSystem = cameraSystem;
            this.cursorSystem = cursorSystem;
            labelPrefab = (Resources.Load("Prefabs/Label") as GameObject)?.transform;
            this.doUndoManager = doUndoManager;
            this.selectionManager = selectionManager;
        }

        public bool IsTyping() {
            // Reports whether any label's input field has focus, which blocks Delete so that
            // editing label text does not remove the label.
            return Labels.Any(l => l.GetComponentInChildren<TMP_InputField>().isFocused);
        }

        public void Tick()
        {
            // The three branches are exclusive, so a Delete release in a frame skips placement in
            // that frame.
            if (SmartKeys.GetUp.Delete && !uiInteractingSystem.IsInteracting && !IsTyping())
            {
                if (selectedLabel)
                {
                    DestroyLabel(selectedLabel);
                }
            }
            else if (Input.GetMouseButton(0) && IsSelected)
            {
                // GetMouseButton stays true while the button is held, but IsSelected is cleared
                // right after, so each arming creates only one label.
                CreateLabel();
                IsSelected = false;
                cursorSystem.ShowDefaultCursor();
            }
            else if (Input.GetMouseButton(1))
            {
                IsSelected = false;
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Runs on every left release, independently of the branches above, so the click
                // that places a label can also select the label under the pointer.
                var pointerEventData = new PointerEventData(EventSystem.current);
                pointerEventData.position = Input.mousePosition;
                List<RaycastResult> raycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerEventData, raycastResults);
                bool foundLabel = false;
                foreach (RaycastResult raycastResult in raycastResults)
                {
                    // Searches the hit object's parent and its children for a Label, so clicking
                    // any child element of a label selects it; if several labels are hit, the last
                    // one wins.
                    var label = raycastResult.gameObject.transform.parent?.GetComponentInChildren<Label>();
                    if (label)
                    {
                        foundLabel = true;
                        if (selectedLabel != null && label != selectedLabel)
                        {
                            selectedLabel.Deselect();
                        }

                        selectedLabel = label;
                        label.Select();
                        // Picking a label clears the item selection, so a label and items are
                        // never selected at the same time.
                        selectionManager.DeselectAll();
                    }
                }

                if (!foundLabel && selectedLabel)
                {
                    selectedLabel.Deselect();
                    selectedLabel = null;
                }
            }
        }

        public Label CreateLabel()
        {
            // With a hidden cursor this returns null, and neither a label nor an undo snapshot is
            // created.
            if (!Cursor.visible)
            {
                return null;
            }

            // Instantiated through the project container, so injected fields on the prefab are
            // filled.
            var newLabel = ProjectContext.Instance.Container.InstantiatePrefab(this.labelPrefab).transform;
            if (labelParent == null)
            {
                labelParent = GameObject.Find("Labels").transform;
                labelParent.parent.GetComponent<Canvas>().worldCamera = cameraSystem.TopdownCamera.Camera;
            }

            newLabel.SetParent(labelParent);
            var cam = cameraSystem.TopdownCamera.Camera;
            // Converts the mouse position to world space with the top-down camera at depth 0.
            newLabel.position = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

            var tempPos = newLabel.GetComponent<RectTransform>().anchoredPosition;
            // Then shifts the label 90 units down in anchored position.
            newLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(tempPos.x, tempPos.y - 90);
            // Focuses the new label's text field so the user can type straight away.
            newLabel.GetComponentInChildren<TMP_InputField>().Select();

            newLabel.GetComponent<Label>().cam = cam;
            Labels.Add(newLabel.GetComponent<Label>());

            // Records an undo snapshot after the label has been added to Labels.
            doUndoManager.Push();
            
            return newLabel.GetComponent<Label>();
        }

        public Label CreateLabel(string text, Vector3 position)
        {
            var newLabel = ProjectContext.Instance.Container.InstantiatePrefab(this.labelPrefab).transform;
            if (labelParent == null)
            {
                labelParent = GameObject.Find("Labels").transform;
                labelParent.parent.GetComponent<Canvas>().worldCamera = cameraSystem.TopdownCamera.Camera;
            }

            newLabel.SetParent(labelParent);
            var cam = cameraSystem.TopdownCamera.Camera;
            // Placed 10 units above the given world position, with no mouse offset and no undo
            // snapshot.
            newLabel.position = position + Vector3.up * 10;

            newLabel.GetComponentInChildren<TMP_InputField>().text = text;
            
            newLabel.GetComponent<Label>().cam = cam;
            Labels.Add(newLabel.GetComponent<Label>());
            
            return newLabel.GetComponent<Label>();
        }

        private void DestroyLabel(Label label)
        {
            // Removed from the list before it is destroyed, so Labels never holds a destroyed
            // label.
            Labels.Remove(label);
            Object.Destroy(label.gameObject);
        }

        public void DestroyAllLabels()
        {
            foreach (var label in Labels)
            {
                // Unity defers Destroy to the end of the frame, so the list is not changed during
                // iteration; it is cleared afterwards.
                Object.Destroy(label.gameObject);
            }

            Labels.Clear();
        }
    }
}
