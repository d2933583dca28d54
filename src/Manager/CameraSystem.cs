/*
 * Holds the avatar, top-down and preview cameras plus an optional VR camera. It switches their
 * rendering and post-processing, finds the camera under the mouse, and sets the VR rig height from
 * body height. The constructor wires two subscriptions: each non-null room moves the top-down
 * camera above that room and turns post-processing on, and each seating change recomputes eye
 * level. Both subscriptions live in compositeDisposable until Dispose. When VRCam is null,
 * GetVrCameraTransform falls back to the avatar camera's parent. The symbol defined here keeps the
 * Log calls compiled in.
 */
#define DEBUG_CAMERAMANAGER
using UniRx;
using Zenject;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.Cameras;
using UI.Cameras;
using Behaviour;
using Systems.ScreenCapturing;
using System;
using System.Diagnostics;

namespace Manager
{
    public class CameraSystem : IDisposable, ICameraSystem
    {
        public VRCamera VRCam;

        public AvatarCamera AvatarCamera;
        public GameObject GetAvatarCamera() {
            return this.AvatarCamera.gameObject;
        }
        public PreviewCamera PreviewCamera;

        public TopdownCamera TopdownCamera;

        /// <summary>
        /// Subtracted from body height to get eye level, e.g. 1.84 m body gives 1.73 m eyes.
        /// </summary>
        private const float EyeHeadOffset = 0.11f; // meter

        /// <summary>
        /// Subtracted from eye level while SeatingVr is true, e.g. 1.73 - 0.48 = 1.25 m.
        /// </summary>
        private const float SeatingStandingOffset = 0.48f; // meter

        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        
        /// <summary>
        /// Eye height in meters; the default matches a 1.84 m body height.
        /// </summary>
        private float EyeLevel = 1.73f;

        public readonly ReactiveProperty<bool> SeatingVr = new ReactiveProperty<bool>(false);

        /// <summary>
        /// VRCam is injected only if bound and may be null; every use below checks it.
        /// </summary>
        [Inject]
        public CameraSystem(TopdownCamera topdownCamera, AvatarCamera avatarCamera,
            PreviewCamera previewCamera, [InjectOptional] VRCamera vrCam, RoomSystem roomSystem, ScreenCaptureSystem screenCapSystem)
        {
            this.TopdownCamera = topdownCamera;
            this.AvatarCamera = avatarCamera;
            this.PreviewCamera = previewCamera;
            this.VRCam = vrCam;

            // set CameraSystem in ScreenCaptureSystem
            screenCapSystem.cameraSystem = this;
            roomSystem.OnRoomChanged()
                .Where(r => r != null)
                .Subscribe(SetTopdownCamPos)
                .AddTo(compositeDisposable);

            // ReactiveProperty pushes its current value on subscribe, so eye level is applied once
            // here during construction.
            SeatingVr.Subscribe(OnSeatingChanged).AddTo(this.compositeDisposable);

            // Post-processing stays off until the first non-null room arrives in SetTopdownCamPos.
            DisablePostProcressing();
        }

        private void EnablePostProcressing() {
            AvatarCamera.gameObject.GetComponent<PostProcessLayer>().enabled = true;
            TopdownCamera.gameObject.GetComponent<PostProcessLayer>().enabled = true;
            if (VRCam != null)
                VRCam.gameObject.GetComponent<PostProcessLayer>().enabled = true;
        }

        private void DisablePostProcressing() {
            AvatarCamera.gameObject.GetComponent<PostProcessLayer>().enabled = false;
            TopdownCamera.gameObject.GetComponent<PostProcessLayer>().enabled = false;
            if (VRCam != null)
                VRCam.gameObject.GetComponent<PostProcessLayer>().enabled = false;
        }

        private void SetTopdownCamPos(Room room) {
            var pos = room.CenterOfRoom.position;
            // Fixed height of 100 above the room centre's x/z; rotation is left unchanged.
            this.TopdownCamera.transform.position = new Vector3(pos.x, 100, pos.z);
            this.EnablePostProcressing();
        }

        public void DisableAll()
        {
            this.AvatarCamera.Camera.enabled = false;
            this.TopdownCamera.Camera.enabled = false;
            if (this.VRCam != null)
                this.VRCam.Camera.enabled = false;
        }

        /// <summary>
        /// Only the VR camera follows enabledVR; the preview camera is never touched by either
        /// method.
        /// </summary>
        public void EnableAll(bool enabledVR)
        {
            this.AvatarCamera.Camera.enabled = true;
            this.TopdownCamera.Camera.enabled = true;
            if (this.VRCam != null)
                this.VRCam.Camera.enabled = enabledVR;
        }

        public void EnableAll()
        {
            EnableAll(false);
        }

        /// <summary>
        /// A fullscreen avatar camera wins over a fullscreen top-down camera. Otherwise the mouse
        /// is mapped into each camera's viewport, where 0..1 inclusive counts as inside. If both
        /// viewports contain the cursor, an error is logged and the avatar camera still wins. Null
        /// means neither camera contains the cursor.
        /// </summary>
        public CameraBase GetCameraByMousePosition() {
            // if Avatar Cam is fullscreen, return Avatar Cam
            if (AvatarCamera.FullscreenRendering) {
                return AvatarCamera;
            }

            // if Topdown Cam is fullscreen, return Topdown Cam
            if (TopdownCamera.FullscreenRendering) {
                return TopdownCamera;
            }

            var mousePosInAvatarCamViewport = AvatarCamera.Camera.ScreenToViewportPoint(Input.mousePosition);
            var hitAvatarCamViewport = !(mousePosInAvatarCamViewport.x < 0f || mousePosInAvatarCamViewport.x > 1f ||
                   mousePosInAvatarCamViewport.y < 0f || mousePosInAvatarCamViewport.y > 1f);

            var mousePosInTopdownCamViewport = TopdownCamera.Camera.ScreenToViewportPoint(Input.mousePosition);

            var hitTopdownCamViewport =
                !(mousePosInTopdownCamViewport.x < 0f || mousePosInTopdownCamViewport.x > 1f ||
                  mousePosInTopdownCamViewport.y < 0f || mousePosInTopdownCamViewport.y > 1f);
        
            if (hitAvatarCamViewport && hitTopdownCamViewport) {
                UnityEngine.Debug.LogError("Viewports of " + TopdownCamera.Camera.gameObject.name + " and " + AvatarCamera.Camera.gameObject.name + " are overlapping");
            }
        
            if (hitAvatarCamViewport)
            {
                Log("Cursor is in " + AvatarCamera.Camera.gameObject.name + " viewport");
                return AvatarCamera;
            }
        
            if (hitTopdownCamViewport)
            {
                Log("Cursor is in " + TopdownCamera.Camera.gameObject.name + " viewport");
                return TopdownCamera;
            }
        
            Log("Cursor is outside the window");
            return null;
        }

        /// <summary>
        /// Set eye level from bodyHeight
        /// </summary>
        /// <param name="bodyHeight">in meters</param>
        public void SetEyeLevelFromBodyHeightInMeters(float bodyHeight)
        {
            EyeLevel = bodyHeight - EyeHeadOffset;

            if (VRCam != null && VRCam.Camera != null)
            {
                if (VRCam.Camera.enabled)
                {
                    // if we are in VR and height of the Standing/Seating would be updated,
                    // here we compensate that by adding the inverted difference of the old height before setting it
                    var heightDiff = GetVrCameraTransform().localPosition;

                    // Update Standing/Seating Height
                    GetVrCameraTransform().parent.localPosition =
                        SeatingVr.Value ? Vector3.up * (EyeLevel - SeatingStandingOffset) : Vector3.up * EyeLevel;

                    // compensate Height
                    GetVrCameraTransform().parent.localPosition -= heightDiff;

                    Log($"Set Eye level from bodyheight: {bodyHeight} to {GetVrCameraTransform().parent.localPosition.y}");
                    return;
                }

                // Without an active VR camera, the whole height goes on the camera itself. Its
                // local x/z are reset to 0 and the parent is zeroed.
                GetVrCameraTransform().parent.localPosition = Vector3.zero;
                GetVrCameraTransform().localPosition =
                    SeatingVr.Value ? Vector3.up * (EyeLevel - SeatingStandingOffset) : Vector3.up * EyeLevel;

                Log($"Set Eye level from bodyheight: {bodyHeight} to {GetVrCameraTransform().localPosition.y}");
            }
        }

        private void OnSeatingChanged(bool seating) {
            // Adds the offset back so EyeLevel itself is kept; the seating flag is read from
            // SeatingVr.Value, not from the parameter.
            SetEyeLevelFromBodyHeightInMeters(EyeLevel + EyeHeadOffset);
        }

        /// <summary>
        /// Gets head height of user in VR in cm
        /// </summary>
        /// <returns></returns>
        public int GetCameraYInCm()
        {
            // The cast truncates toward zero, e.g. 1.257 m gives 125.
            return (int)(GetVrCameraTransform().localPosition.y * 100);
        }

        /// <summary>
        /// Gets body height of user in VR in cm
        /// </summary>
        /// <returns></returns>
        public int GetBodyHeightInCm()
        {
            // In this branch the parent was zeroed, so only the camera's own height counts.
            // Otherwise parent and camera heights are summed, which also covers a null VRCam. The
            // seating offset is included, so a seated 1.25 m eye level reports 136.
            if (VRCam != null && !VRCam.Camera.enabled) {
                return (int)((GetVrCameraTransform().localPosition.y + EyeHeadOffset) * 100);
            }
            return (int)((GetVrCameraTransform().localPosition.y +
                          GetVrCameraTransform().parent.localPosition.y + EyeHeadOffset) * 100);
        }

        public Transform GetVrCameraTransform()
        {
            return VRCam != null ? VRCam.transform : AvatarCamera.transform.parent;
        }

        /// <summary>
        /// Calls to Log are removed at compile time unless DEBUG_CAMERAMANAGER is defined.
        /// </summary>
        [Conditional("DEBUG_CAMERAMANAGER")]
        private static void Log(string msg)
        {
        }

        public void Dispose()
        {
            this.compositeDisposable?.Dispose();
        }
    }
}
