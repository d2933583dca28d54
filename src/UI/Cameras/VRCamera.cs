using System;
using Plugins.Spaghetti.GalreVik.Util.Fading;
using UniRx;
using UnityEngine;
using Zenject;

namespace UI.Cameras
{
    // The camera of the avatar's VR rig: switched on and off together with the rig, behind a fade to black when the scene has the fading cube.
    [RequireComponent(typeof(Camera))]
    public class VRCamera : MonoBehaviour
    {
        public OVRCameraRig ovrCameraRig;
        public OVRManager ovrManager;

        private FadeToBlackCube fadeCube;

        public Camera Camera => GetComponent<Camera>();

        [Inject]
        private void Inject([InjectOptional(Id = "FadeToBlackCube")] FadeToBlackCube fade)
        {
            fadeCube = fade;
        }

        public IObservable<Unit> SetEnabled(bool setEnabled)
        {
            if (fadeCube == null)
            {
                Switch(setEnabled);
                return Observable.NextFrame();
            }
            return fadeCube.FadeTo(1f).SelectMany(_ =>
            {
                Switch(setEnabled);
                return fadeCube.FadeTo(0f);
            });
        }

        private void Switch(bool setEnabled)
        {
            Camera.enabled = setEnabled;
            if (ovrCameraRig != null) ovrCameraRig.enabled = setEnabled;
            if (ovrManager != null) ovrManager.enabled = setEnabled;
        }
    }
}
