/*
 * Wires the editing tools panel (zoom, delete, light, measurement, label, line and rotate
 * controls) to injected managers. Rotation uses pointer-down and pointer-up triggers added in
 * Start. A short press rotates the selection by one step of 15 on release, while holding past half
 * a second rotates it by 0.1 every frame until release. Delete asks for confirmation, then
 * destroys items, labels and lines, and may reload an empty preset. The marquee counter text is
 * shown, updated and moved to the cursor from the placement manager's streams.
 */
using JetBrains.Annotations;
using Manager;
using Plugins.GalreVik.Cursors;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.YesNoDialogs;
using Plugins.UISetExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using Main.Galmeno.Application.Model.Behaviour;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;
using Model.Behaviour;
using Systems;
using Zenject;

namespace UI.Toolbar {
    public class ToolsUISystem : MonoBehaviour {

        public Button DeleteButton;
        public Toggle LightToggle;
        public Toggle LightToggleRoom;
        public Toggle LinesAndLabelsToggle;
        public Button LabelButton;
        public Button LineButton;
        public Toggle wallMeasurementsToggle;
        public Button ZoomIn;
        public Button ZoomOut;
        public Button RotateLeft;
        public Button RotateRight;

        // ReSharper disable once Unity.RedundantFormerlySerializedAsAttribute
        [FormerlySerializedAs("marqueeCountText")]
        public TextMeshProUGUI MarqueeCountText;

        /// <summary>
        /// Named values for the direction flag passed to the rotate handlers and on to
        /// RotateSelection.
        /// </summary>
        private const bool Clockwise = true;
        private const bool CounterClockwise = false;

        private LightManager lightManager;
        private PersistenceManager persistenceManager;
        private Manager.CameraSystem cameras;
        private NotificationSystem notificationSystem;
        private TransformationManager transformationManager;
        private LifecycleManager lifecycleManager;
        private ScenePresetSystem scenePresetSystem;
        private PlacementManager placementManager;
        private RoomSystem roomSystem;
        private CursorSystem cursorSystem;
        private MeasurementManager measurementManager;
        private WallMeasurementManager wallMeasuremenManager;
        private LabelManager labelManager;
        /// <summary>
        /// Set by the coroutine once the hold delay has passed. While it is true, rotation
        /// continues every frame and the single step on release is skipped.
        /// </summary>
        private bool seamlessRotate;
        /// <summary>
        /// Raised on each press and cleared when the hold delay has passed.
        /// </summary>
        private bool waitForSeamlessRotate;
        /// <summary>
        /// Handle of the rotate coroutine started on press, stopped on release.
        /// </summary>
        private Coroutine seamlessRotateCoroutine;

        #region SystemBinding

        [Inject, UsedImplicitly]
        private void Inject(LightManager lightMgr, PersistenceManager persistenceMgr, Manager.CameraSystem cameraMgr,
            NotificationSystem notificationSys, TransformationManager transformationMgr,
            LifecycleManager lifecycleMgr, ScenePresetSystem scenePresetSys, PlacementManager placementMgr,
            RoomSystem roomSys, CursorSystem cursorSystem, MeasurementManager measurementManager, 
            WallMeasurementManager wallMeasuremenManager, LabelManager labelManager) {
            lightManager = lightMgr;
            persistenceManager = persistenceMgr;
            cameras = cameraMgr;
            notificationSystem = notificationSys;
            transformationManager = transformationMgr;
            lifecycleManager = lifecycleMgr;
            scenePresetSystem = scenePresetSys;
            placementManager = placementMgr;
            roomSystem = roomSys;
            this.measurementManager = measurementManager;
            this.wallMeasuremenManager = wallMeasuremenManager;
            this.labelManager = labelManager;
            this.cursorSystem = cursorSystem;
        }

        private void Start() {
            // The top-down camera zooms by -2 for in and by 2 for out.
            ZoomIn.OnClickAsObservable().Subscribe(_ => { cameras.TopdownCamera.Zoom(-2.0f); }).AddTo(this);
            ZoomOut.OnClickAsObservable().Subscribe(_ => { cameras.TopdownCamera.Zoom(2.0f); }).AddTo(this);
            DeleteButton.OnClickAsObservable().Subscribe(_ => { OnDeleteClicked(); }).AddTo(this);
            // Both light toggles pass their current value to the light manager once at
            // subscription, then on every change.
            LightToggle.OnValueChangedAsObservable().Subscribe(lightManager.SetEnabledForAll).AddTo(this);
            LightToggleRoom.OnValueChangedAsObservable().Subscribe(lightManager.SwitchRoomLightsTo).AddTo(this);
            
            wallMeasurementsToggle.OnValueChangedAsObservable().Subscribe(b => { wallMeasuremenManager.Enabled = b; });

            // EventTrigger components are added at runtime so that press and release can be
            // handled separately, which a Button click does not report.
            var rotateLeftTrigger = RotateLeft.gameObject.AddComponent<EventTrigger>();
            var rotateLeftTriggerDown = new EventTrigger.Entry {
                eventID = EventTriggerType.PointerDown
            };
            rotateLeftTriggerDown.callback.AddListener(data => { OnRotatePointerDownDelegate(CounterClockwise); });
            rotateLeftTrigger.triggers.Add(rotateLeftTriggerDown);
            
            var rotateLeftTriggerUp = new EventTrigger.Entry {
                eventID = EventTriggerType.PointerUp
            };
            rotateLeftTriggerUp.callback.AddListener(data => { OnRotatePointerUpDelegate(CounterClockwise); });
            rotateLeftTrigger.triggers.Add(rotateLeftTriggerUp);
            
            var rotateRightTrigger = RotateRight.gameObject.AddComponent<EventTrigger>();
            var rotateRightTriggerDown = new EventTrigger.Entry {
                eventID = EventTriggerType.PointerDown
            };
            rotateRightTriggerDown.callback.AddListener(data => { OnRotatePointerDownDelegate(Clockwise); });
            rotateRightTrigger.triggers.Add(rotateRightTriggerDown);
            
            var rotateRightTriggerUp = new EventTrigger.Entry {
                eventID = EventTriggerType.PointerUp
            };
            rotateRightTriggerUp.callback.AddListener(data => { OnRotatePointerUpDelegate(Clockwise); });
            rotateRightTrigger.triggers.Add(rotateRightTriggerUp);

            // Each room change resets the room light toggle through SetRoomLightToggle.
            roomSystem.OnRoomChanged().Subscribe(_ => { SetRoomLightToggle(); }).AddTo(this);
            placementManager.OnMarqueeVisible.Subscribe(SetMarqueeCountUI).AddTo(this);
            placementManager.OnMarqueeCountChanged.Subscribe(UpdateMarqueeCount).AddTo(this);
            LinesAndLabelsToggle.OnValueChangedAsObservable().Subscribe(SwitchLinesAndLabelsVisibility).AddTo(this);
            LabelButton.OnClickAsObservable().Subscribe(_ => {
                labelManager.IsSelected = true;
                cursorSystem.ShowTextIcon();
            });
            LineButton.OnClickAsObservable().Subscribe(OnLineButtonClicked);
        }
        #endregion

        private void OnRotatePointerDownDelegate(bool clockwise) {
            waitForSeamlessRotate = true;
            // Each press starts a new coroutine and overwrites the stored handle.
            seamlessRotateCoroutine = StartCoroutine(SeamlessRotateCoroutine(clockwise));
        }

        /// <summary>
        /// Released before the delay: seamlessRotate is still false, so one step of 15 is applied
        /// and the waiting coroutine is stopped. Released after the delay: continuous rotation ends
        /// and no extra step is added. For example, a 2 second hold at 60 frames per second runs
        /// about 90 frames after the 0.5 second wait, turning about 9 in steps of 0.1.
        /// </summary>
        private void OnRotatePointerUpDelegate(bool clockwise) {
            if (!seamlessRotate) {
                transformationManager.RotateSelection(clockwise, 15f);    
            }

            // Clearing the flag makes the next press start again with the delay and a possible
            // single step.
            seamlessRotate = false;
            StopCoroutine(seamlessRotateCoroutine);
        }

        /// <summary>
        /// Started from a press, waitForSeamlessRotate is true, so the half-second wait always
        /// comes first. The yield inside the loop spreads the rotation at one step per frame.
        /// </summary>
        private IEnumerator SeamlessRotateCoroutine(bool clockwise) {
            if (waitForSeamlessRotate) {
                yield return new WaitForSeconds(0.5f);
                waitForSeamlessRotate = false;
                seamlessRotate = true;
            }

            while (seamlessRotate) {
                transformationManager.RotateSelection(clockwise, 0.1f);
                yield return null;
            }
        }

        /// <summary>
        /// Awaiting the next frame moves the switch to line mode and the crosshair cursor out of
        /// the frame of the click.
        /// </summary>
        private async void OnLineButtonClicked(Unit a) {
            await Observable.NextFrame();
            measurementManager.IsSelected = true;
            cursorSystem.ShowCrosshairIcon();
        }

        /// <summary>
        /// Affects only the lines and labels that exist now. The label and line buttons are
        /// disabled while these are hidden, so those buttons cannot start new ones.
        /// </summary>
        private void SwitchLinesAndLabelsVisibility(bool value) {
            measurementManager.SerializedLines.ForEach(l => { l.gameObject.SetActive(value); });
            labelManager.Labels.ForEach(l => { l.gameObject.SetActive(value); });
            LabelButton.interactable = value;
            LineButton.interactable = value;
        }
        
        /// <summary>
        /// Set Room light to ON, but triggers no broadcast
        /// </summary>
        private void SetRoomLightToggle() {
            LightToggleRoom.Set(true, false);
        }

        private void OnDeleteClicked() {
            notificationSystem.CreateDialog(YesNoDialogs.DestructiveOperation
                .ConfirmDeletion(OnDeleteConfirmed));
        }

        private void OnDeleteConfirmed() {
            // Items that carry an Indestructible component survive, and null entries are not
            // matched.
            lifecycleManager.DestroyAllWhere(item => item != null && item.GetComponent<Indestructible>() == null);
            labelManager.DestroyAllLabels();
            measurementManager.DestroyAllLines();

            // The empty default preset is reloaded only when a room exists and the scene preset
            // system has a preset for it.
            if (roomSystem.HasRoom && scenePresetSystem.HasPreset(roomSystem.Room)) {
                StartCoroutine(persistenceManager.LoadDefaultEmptyPreset(false));
            }
        }

        private void UpdateMarqueeCount(double count) {
            // The cast truncates toward zero, so a count of 3.9 shows as 3.
            MarqueeCountText.text = ((int) count).ToString();
            // Each count update places the counter at the mouse's screen position.
            MarqueeCountText.transform.position = Input.mousePosition;
        }

        private void SetMarqueeCountUI(bool isOn) {
            MarqueeCountText.gameObject.SetActive(isOn);
        }
    }
}
