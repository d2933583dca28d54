/*
 * Drives the main toolbar: it wires the exit, help, settings, capture and two fullscreen controls
 * to the injected systems and switches the view between 3D fullscreen, 2D fullscreen and split
 * screen. Start subscribes the controls, then calls Initialize, which sets initDone so the
 * handlers stop ignoring events and forces 3D fullscreen. Scene changes force 3D fullscreen again.
 * While deactivateUI is set, LateUpdate pushes the view back to 3D fullscreen with the help window
 * and side bar hidden. Entering 3D fullscreen deactivates this GameObject, which hides the toolbar
 * and pauses LateUpdate until split or 2D fullscreen reactivates it.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using Manager;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.YesNoDialogs;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Systems.ScreenCapturing;
using UI.Settings;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace UI.Toolbar {
    public class ToolbarUISystem : MonoBehaviour {

        [SerializeField, FormerlySerializedAs("ExitButton"), Tooltip("Drag the Exit Button here")]
        private Button exitButton;
        
        [SerializeField, FormerlySerializedAs("ToggleFullscreen"), Tooltip("Drag the Fullscreen Button here")]
        private Toggle toggleFullscreen3D;
        
        [SerializeField, Tooltip("Drag the Fullscreen 2D Button here")]
        private Toggle toggleFullscreen2D;
        
        [SerializeField, FormerlySerializedAs("Toggle2D3DCapture"), Tooltip("Drag the 2D/3D Capture Button here")]
        private Toggle toggle2D3DCapture;
        
        [SerializeField, FormerlySerializedAs("ToggleHelp"), Tooltip("Drag the 'Show Help'-Toggle here")]
        private Button toggleHelp;

        [SerializeField] private Toggle toggleSettings;

        public GameObject SideBarHelper;

        [SerializeField] 
        private GameObject blockingMask;

        private NotificationSystem notificationSystem;
        private ScreenSystem screenSystem;
        private ScreenCaptureSystem screenCaptureSystem;
        private Manager.CameraSystem cameraSystem;
        private PresetImporter presetImporter;
        private Plugins.GalreVik.Scenes.SceneSystem sceneSystem;
        private ExportManager exportManager;
        private SettingsViewSystem settingsViewSystem;

        /// <summary>
        /// Gates the fullscreen and help handlers and stays false until Initialize runs at the end
        /// of Start.
        /// </summary>
        private bool initDone;
        /// <summary>
        /// Set only in Initialize; while true, LateUpdate enforces 3D fullscreen.
        /// </summary>
        private bool deactivateUI;
        
        #region SystemBinding

        [Inject, UsedImplicitly]
        private void Inject(NotificationSystem notificationSys, ScreenSystem screenSys,
            ScreenCaptureSystem screenCaptureSys, Manager.CameraSystem cameraSys, PresetImporter presetImporter,
            Plugins.GalreVik.Scenes.SceneSystem sceneSystem, SettingsViewSystem settingsViewSystem) {
            notificationSystem = notificationSys;
            screenSystem = screenSys;
            screenCaptureSystem = screenCaptureSys;
            cameraSystem = cameraSys;
            this.presetImporter = presetImporter;
            this.sceneSystem = sceneSystem;
            this.settingsViewSystem = settingsViewSystem;
        }

        private void Start() {
            exitButton.OnClickAsObservable().Subscribe(_ => {
                OnExitButtonClicked();
            }).AddTo(this);
            // UniRx toggle observables emit their current value on subscription, and the
            // fullscreen handlers drop that value because initDone is still false here.
            toggleFullscreen3D.OnValueChangedAsObservable().Subscribe(OnFullscreen3DToggleClicked).AddTo(this);
            toggleFullscreen2D.OnValueChangedAsObservable().Subscribe(OnFullscreen2DToggleClicked).AddTo(this);
            // This toggle is not gated by initDone, so the capture mode follows the toggle from
            // the moment of subscription.
            toggle2D3DCapture.OnValueChangedAsObservable().Subscribe(value => { screenCaptureSystem.Surround = value; })
                .AddTo(this);
            toggleHelp.OnClickAsObservable().Subscribe(value => {
                if (initDone) {
                    notificationSystem.SetHelpWindowActive(true);
                }
            }).AddTo(this);

            toggleSettings.OnValueChangedAsObservable().Subscribe(_ => { settingsViewSystem.Show(true); }).AddTo(this);
            
            // The mask's active state follows each value the importer emits.
            presetImporter.OnLoadingChange.Subscribe(SwitchToolbarInteractable);
            sceneSystem.OnSceneChanged.Subscribe(_ => CheckForFullscreenMode());

            // Must come after the subscriptions, so the initial emissions are already past when
            // initDone turns true.
            Initialize();
        }

        #endregion

        private void SwitchToolbarInteractable(bool doneLoading) {
            blockingMask.SetActive(doneLoading);
        }

        /// <summary>
        /// Calls the 3D handler directly rather than setting the toggle, so the toggle's own state
        /// is left unchanged.
        /// </summary>
        private void CheckForFullscreenMode() {
            OnFullscreen3DToggleClicked(true);
            notificationSystem.SetHelpWindowActive(false);
            SideBarHelper.SetActive(false);
        }

        #region UIEventHandling

        private void OnExitButtonClicked() {
            // Quit runs only if the user confirms the dialog.
            notificationSystem.CreateDialog(YesNoDialogs.DestructiveOperation.ConfirmExitProgram(() => {
                UnityEngine.Application.Quit();
            }));
        }

        /// <summary>
        /// Setting isOn to true raises the toggle's change event only when it was off, and that
        /// event runs the 3D handler. If the toggle was already on but the screen is not
        /// fullscreen, only the help window and side bar get hidden.
        /// </summary>
        private void LateUpdate() {
            if (deactivateUI) {
                if (!screenSystem.Fullscreen || notificationSystem.IsHelperWindowActive() || SideBarHelper.activeSelf) {
                    toggleFullscreen3D.isOn = true;
                    notificationSystem.SetHelpWindowActive(false);
                    SideBarHelper.SetActive(false);
                }
            }
        }

        /// <summary>
        /// True with an avatar camera gives 3D fullscreen; any other case needs both cameras for
        /// split screen. For example, true with no avatar camera matches neither branch and leaves
        /// the view unchanged.
        /// </summary>
        private void OnFullscreen3DToggleClicked(bool isFullscreen) {
            if (!initDone) {
                return;
            }

            if (isFullscreen && cameraSystem.AvatarCamera != null) {
                Activate3DFullscreen();
            }
            else if (cameraSystem.TopdownCamera != null && cameraSystem.AvatarCamera != null) {
                ActivateSplitscreen();
            }
        }

        private void Activate3DFullscreen() {
            // disable entire toolbar ui
            gameObject.SetActive(false);
            
            // The avatar camera becomes the main view and the top-down camera is passed second.
            screenSystem.ToFullscreen(cameraSystem.AvatarCamera, cameraSystem.TopdownCamera, FullscreenType.ThreeD);
            
            // Clears the 2D toggle silently, because its handler would otherwise run with false
            // and switch to split screen.
            toggleFullscreen2D.SetIsOnWithoutNotify(false);
        }

        private void ActivateSplitscreen() {
            // enable entire toolbar ui
            gameObject.SetActive(true);
            
            screenSystem.ToSplitscreen(cameraSystem.AvatarCamera, cameraSystem.TopdownCamera);
        }
        
        /// <summary>
        /// Reactivates the toolbar before either branch, so it becomes visible even when neither
        /// camera check passes.
        /// </summary>
        private void OnFullscreen2DToggleClicked(bool isFullscreen) {
            if (!initDone) {
                return;
            }

            // enable entire toolbar ui
            gameObject.SetActive(true);
            
            if (isFullscreen && cameraSystem.TopdownCamera != null) {
                // The roles swap here: the top-down camera is the main view.
                screenSystem.ToFullscreen(cameraSystem.TopdownCamera, cameraSystem.AvatarCamera, FullscreenType.TwoD);
                // Clearing the 3D toggle silently keeps its handler from changing the layout
                // again.
                toggleFullscreen3D.SetIsOnWithoutNotify(false);
            }

            else if (cameraSystem.TopdownCamera != null && cameraSystem.AvatarCamera != null) {
                screenSystem.ToSplitscreen(cameraSystem.AvatarCamera, cameraSystem.TopdownCamera);
            }
        }
        #endregion

        [Conditional("DEBUG_TOOLBARUISYSTEM")]
        private static void Log(string msg) {
        }

        private void Initialize() {
            // initDone must be set before CheckForFullscreenMode, whose call to the 3D handler
            // would otherwise return at once.
            initDone = true;
            deactivateUI = true;

            CheckForFullscreenMode();
        }
    }
}
