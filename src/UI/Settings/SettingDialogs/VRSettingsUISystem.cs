/*
 * Wires the VR and avatar settings panel: sliders set eye level and avatar speed, toggles switch
 * seated VR and VR mode, and a button flips the control layout. During injection a micro-coroutine
 * tries to load the Oculus device on standalone builds and leaves the VR camera rig disabled. When
 * it completes, it either sets oculusLoaded or greys out the VR toggle with a no-HMD label.
 * SwitchVRMode does nothing until that flag is set. It drives the seating toggle, which in turn
 * drives cameraSystem.SeatingVr.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using Manager;
using Plugins.Spaghetti.GalreVik.Cameras;
using Plugins.Spaghetti.GalreVik.Util.Info;
using Plugins.Spaghetti.GalreVik.Util.ProductSpecific;
using Systems;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Zenject;

namespace UI.Settings.SettingDialogs
{
    public class VRSettingsUISystem : MonoBehaviour
    {
        private AvatarSystem avatarSystem;
        private AvatarCamera avatarCamera;
        private Cameras.VRCamera vrCamera;
        private CameraSystem cameraSystem;

        public Text ControlLayoutText;
        public Slider PlayerHeightSlider;
        public Slider PlayerSpeedSlider;
        public Toggle VREnableToggle;
        public Toggle SeatingStandingVR;
        public Button ChangeControlsButton;
        public Text HeightLabel;

        private float defaultHeight;
        private float defaultHeightVR;
        private bool oculusLoaded;

        /// <summary>
        /// The constants are the label text shown in ControlLayoutText for each control mode.
        /// </summary>
        private struct LayoutType
        {
            public const String Classic = "Klassisch";
            public const String Simple = "Einfach";
        }

        


        [Inject, UsedImplicitly]
        private void Inject([InjectOptional] Cameras.VRCamera vrCam, AvatarSystem avatarSys, CameraSystem cameraSystem, AvatarCamera avatarCamera)
        {
            this.vrCamera = vrCam;
            this.cameraSystem = cameraSystem;
            this.avatarSystem = avatarSys;
            this.avatarCamera = avatarCamera;
            defaultHeight= PlayerHeightSlider.value;
            // vrCam is optional, so without a VR camera this falls back to the slider's starting
            // value.
            defaultHeightVR = vrCam != null ? vrCam.transform.position.y : defaultHeight;
            
            PlayerHeightSlider.OnValueChangedAsObservable()	
                .Subscribe(height =>	
                {	
                    cameraSystem.SetEyeLevelFromBodyHeightInMeters(height);	
                    // The label shows the height in centimetres as the camera system reports it,
                    // not the raw slider value in metres.
                    HeightLabel.text = $"Höhe:{cameraSystem.GetBodyHeightInCm()}cm";
                }).AddTo(this);	
                	
            PlayerSpeedSlider.OnValueChangedAsObservable()	
                .Subscribe(speed =>	
                {	
                    avatarSystem.Avatar.ChangeSpeed(speed);	
                }).AddTo(this);	
                	
            SeatingStandingVR.OnValueChangedAsObservable()
                .Subscribe(SwitchToSeating);
                
            // The observable emits once when TryLoadOculus finishes, and both filters below then
            // check whether a device ended up loaded.
            var oculusLoading = Observable.FromMicroCoroutine(TryLoadOculus);

            oculusLoading
                .Where(_ => VRDevicedLoaded())
                .Subscribe(_ => { oculusLoaded = true; })
                .AddTo(this);

            oculusLoading
                .Where(_ => !VRDevicedLoaded())
                .Subscribe(_ =>
                {
                    VREnableToggle.interactable = false;

                    VREnableToggle.GetComponentInChildren<Text>().text = "Active VR\n(No HMD found)";
                })
                .AddTo(this);

            VREnableToggle.OnValueChangedAsObservable()
                .Subscribe(SwitchVRMode)
                .AddTo(this);

            ChangeControlsButton.OnClickAsObservable()
                .Subscribe(_ => { ChangeControls(); })
                .AddTo(this);
        }

        void Start()
        {
        }


        private void SwitchToSeating(bool seating)
        {
            // Forces notification so SeatingVr subscribers run even when the value is unchanged.
            cameraSystem.SeatingVr.SetValueAndForceNotify(seating);
            HeightLabel.text = $"Höhe:{cameraSystem.GetBodyHeightInCm()}cm";
        }


        void ChangeControls()
        {
            switch (avatarSystem.Avatar.ctrlMode)
            {
                case controlMode.Classic:
                    avatarSystem.Avatar.ctrlMode = controlMode.IM;
                    ControlLayoutText.text = LayoutType.Simple;
                    break;
                case controlMode.IM:
                    avatarSystem.Avatar.ctrlMode = controlMode.Classic;
                    ControlLayoutText.text = LayoutType.Classic;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SwitchVRMode(bool vrOn)
        {
            // Returns early on Windows, before a device has loaded, or when there is no VR camera,
            // leaving the toggle state and the cameras untouched.
            if (Info.CurrentPlatform == Platform.Windows) { return; }

            if (!oculusLoaded) { return; }

            if (vrCamera == null) { return; }

            vrCamera.SetEnabled(vrOn)
                .Subscribe(_ =>
                {
                    if (!vrOn)
                    {
                        avatarCamera.transform.localPosition = new Vector3(0, 2.5f, 0);
                    }
                    else
                    {
                        avatarCamera.transform.localPosition = Vector3.zero;
                    }

                    // Setting isOn fires the seating toggle's subscription, so leaving VR (vrOn
                    // false) turns seating on and entering VR turns it off, both through
                    // SwitchToSeating.
                    SeatingStandingVR.isOn = !vrOn;
                });
        }

        private IEnumerator TryLoadOculus()
        {
            if (ProductSpecific.IsStandalone())
            {
                VREnableToggle.interactable = false;
                XRSettings.enabled = true;
                XRSettings.LoadDeviceByName("Oculus");
                // Waits one frame because a device requested with LoadDeviceByName is loaded at
                // the start of the next frame.
                yield return null;

                if (!VRDevicedLoaded())
                {
                    XRSettings.LoadDeviceByName("None");
                    XRSettings.enabled = false;
                    VREnableToggle.isOn = false;
                    Debug.Log("Unable to load VR Device");
                }
                else
                {
                    XRSettings.enabled = true;
                    Debug.Log("Loaded VR Device");
                }
            }


            // The rig shutdown below runs on every build that has a VR camera, whether or not the
            // device load above ran.
            if (vrCamera == null) { yield break; }

            vrCamera.Camera.enabled = false;
            vrCamera.ovrCameraRig.disableEyeAnchorCameras = true;
            vrCamera.Camera.enabled = false;
            // The eye-anchor cameras and the main VR camera are switched off a frame before the
            // rig and manager components, and the toggle becomes usable only after that.
            yield return null;
            vrCamera.ovrCameraRig.enabled = false;
            vrCamera.ovrManager.enabled = false;
            vrCamera.Camera.enabled = false;
            VREnableToggle.interactable = true;
            vrCamera.ovrCameraRig.disableEyeAnchorCameras = false;
        }


        /// <summary>
        /// Also used by both completion filters in Inject to decide the outcome of the load.
        /// </summary>
        private static bool VRDevicedLoaded()
        {
            return !string.IsNullOrEmpty(XRSettings.loadedDeviceName);
        }
    }
}
