/*
 * Holds the scene references for modal dialogs, the loading page, the help window and the portal
 * exit button, and shows or hides them on request. When injected, it registers itself with the
 * notification system, wires the cancel and close buttons, and hides the loading visuals. The help
 * window's close button is routed back through the notification system rather than handled here.
 * The avatar camera's fullscreen stream moves the exit button horizontally, and the position
 * captured in Start is used to put it back.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UniRx;
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.Cameras;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications
{
    public class DialogUISystem : MonoBehaviour
    {
        public GameObject BlockingMask;
        private NotificationSystem notificationSystem;
        private ICameraSystem cameraSystem;
        public GameObject LoadingPage;
        public GameObject LoadingCircle;
        [Space]
        public Transform PortalLayout;
        public Button PortalLayoutOKButton;
        public Button PortalLayoutCancelButton;
        [Space]
        public Transform TextureScalePopup;
        public Button TextureScaleConfirmButton;
        public Button TextureScaleCancelButton;
        public Button TextureScaleCloseButton;
        public Button ExitPortalButton;
        [Space]
        public Transform LayoutsImport;
        public Transform LayoutsImportLayoutParent;
        public Transform LayoutsImportLayoutPrefab;
        public Button LayoutsImportOKButton;
        public Button LayoutsImportCancelButton;

        [SerializeField, Tooltip("Drag the Help Window gameobject here")] private Notifications.Types.ShortcutInfolist helpWindow;
        [SerializeField, Tooltip("Drag the Help Window Close button here")] private Button hideHelpWindowButton;

        private Vector3 exitPortalButtonStartPos;

        [Inject]
        [UsedImplicitly]
        private void Inject(NotificationSystem notificationSys, ICameraSystem cameraSystem)
        {
            notificationSystem = notificationSys;
            notificationSystem.RegisterDialogUISystem(this);
            this.cameraSystem = cameraSystem;
            // Each fullscreen change from the avatar camera found under the camera system
            // re-positions the exit button.
            cameraSystem.GetAvatarCamera().transform.GetComponentInChildren<AvatarCamera>().OnFullscreenChanged.Subscribe(PositionPortalExitButton);
            hideHelpWindowButton.OnClickAsObservable().Subscribe(_ =>
                {
                    // Closing goes through NotificationSystem.SetHelpWindowActive instead of this
                    // class's own method, so the notification system's close handling also runs.
                    notificationSys.SetHelpWindowActive(false);
                }).AddTo(this);

            PortalLayoutCancelButton.OnClickAsObservable()
                .Subscribe(_ => SetPortalLayoutActive(false));

            LayoutsImportCancelButton.OnClickAsObservable()
                .Subscribe(_ => SetLayoutsImportActive(false));

            // Loading visuals start hidden whenever injection runs, whatever their state in the
            // scene.
            LoadingPage.SetActive(false);
            LoadingCircle.SetActive(false);
        }

        private void Start()
        {
            // The start position is stored as a Vector3 with z = 0 and stays Vector3.zero until
            // Start runs, which PositionPortalExitButton treats as not yet captured.
            exitPortalButtonStartPos = ExitPortalButton.GetComponent<RectTransform>().anchoredPosition;
        }

        private void PositionPortalExitButton(bool value)
        {
            if (value)
            {
                var pos = ExitPortalButton.GetComponent<RectTransform>().anchoredPosition;
                // Entering fullscreen keeps y and moves x to 0, e.g. (120, -40) becomes (0, -40).
                ExitPortalButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, pos.y);
            }
            else
            {
                // A zero start position means Start has not captured one yet, so the button is
                // left where it is.
                if (exitPortalButtonStartPos != Vector3.zero)
                {
                    ExitPortalButton.GetComponent<RectTransform>().anchoredPosition = exitPortalButtonStartPos;
                }
            }
        }

        public bool HelperWindowActive()
        {
            return LoadingPage.activeInHierarchy && helpWindow.gameObject.activeSelf;
        }

        public bool LoadingPageActive()
        {
            // True only when the page exists, its own flag is on and all its parents are active
            // too.
            if(LoadingPage != null && LoadingPage.activeInHierarchy && LoadingPage.activeSelf) return true;

            return false;
        }

        public void SetHelpWindowActive(bool active)
        {
            // The blocking mask is shown and hidden together with the help window.
            BlockingMask.SetActive(active);
            helpWindow.gameObject.SetActive(active);
        }
        
        public void SetPortalLayoutActive(bool active)
        {
            PortalLayout.gameObject.SetActive(active);
        }
        
        public void SetLayoutsImportActive(bool active)
        {
            LayoutsImport.gameObject.SetActive(active);
        }
        
        public void SetTextureScalePopupActive(bool active)
        {
            TextureScalePopup.gameObject.SetActive(active);
        }
        
        public void SetExitPortalButtonActive(bool active)
        {
            ExitPortalButton.gameObject.SetActive(active);
        }

        public void ToggleHelpWindowActive()
        {
            // Flips on the help window's own activeSelf flag, so a window hidden only by an
            // inactive parent still counts as open.
            SetHelpWindowActive(!helpWindow.gameObject.activeSelf);
        }

        [System.Diagnostics.Conditional("DEBUG_DIALOGUISYSTEM")]
        private static void Log(string msg)
        {
        }
    }
}
