/*
 * Adds this component to the screen capture system's exclude collection as soon as it is injected,
 * together with the object's own active flag, and removes it on destroy.
 */
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace Systems.ScreenCapturing
{
    public class ExcludeFromScreenshot : MonoBehaviour
    {
        private ScreenCaptureSystem screenCaptureSystem;
        
        [Inject, UsedImplicitly]
        private void Inject(ScreenCaptureSystem screenCaptureSys)
        {
            screenCaptureSystem = screenCaptureSys;
            screenCaptureSystem.ExcludeFromScreenshot.Add(this, gameObject.activeSelf);
        }

        void OnDestroy()
        {
            screenCaptureSystem.ExcludeFromScreenshot.Remove(this);
        }
    }
}
