/*
 * Adds this component to the screen capture system's always-include collection in Start, together
 * with the object's own active flag at that moment, and removes it again when the component is
 * destroyed.
 */
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace Systems.ScreenCapturing
{ 
    public class AlwaysIncludeInScreenshot : MonoBehaviour
    {
        private ScreenCaptureSystem screenCaptureSystem;
        
        [Inject, UsedImplicitly]
        private void Inject(ScreenCaptureSystem screenCaptureSys)
        {
            screenCaptureSystem = screenCaptureSys;
        }

        private void Start()
        {
            screenCaptureSystem.AlwaysIncludeInScreenshot.Add(this, gameObject.activeSelf);
        }
        
        void OnDestroy()
        {
            screenCaptureSystem.AlwaysIncludeInScreenshot.Remove(this);
        }
    }
}
