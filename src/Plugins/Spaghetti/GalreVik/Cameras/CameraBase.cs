/*
 * Controls a required Camera component that starts disabled; the layout methods enable it, set its
 * viewport to the whole screen or one half, and publish whether it is fullscreen. The Camera field
 * is filled in the editor through OnValidate and again at runtime in Start. The rendering
 * properties read the live enabled flag.
 */
using System;
using UniRx;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Cameras
{
    [RequireComponent(typeof(Camera))]
    public class CameraBase:MonoBehaviour
    {
        [HideInInspector]
        public Camera Camera;
        
        private readonly ReactiveProperty<bool> fullscreen = new ReactiveProperty<bool>(false);

        public bool Rendering => Camera.enabled;

        public IObservable<bool> OnFullscreenChanged => fullscreen.AsObservable();
        public bool Fullscreen => fullscreen.Value;

        public bool FullscreenRendering => Fullscreen && Rendering;
        public bool SplitscreenRendering => !Fullscreen && Rendering;
        
        private void Start()
        {
            Camera = GetComponent<Camera>();
            Camera.enabled = false;
        }


        public void DisableRendering()
        {
            Camera.enabled = false;
        }

        public void EnableRendering()
        {
            Camera.enabled = true;
        }

        private void OnValidate()
        {
            Camera = GetComponent<Camera>();

        }

        public void ToFullscreen()
        {
            Camera.enabled = true;
            Camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
            // SetValueAndForceNotify pushes to subscribers even when the value is unchanged, so
            // repeated layout calls still notify.
            fullscreen.SetValueAndForceNotify(true);
        }

        public void ToLeftScreen()
        {
            Camera.enabled = true;
            // The rect is in normalized viewport units: x 0 with width 0.5 covers the left half,
            // and ToRightScreen starts at x 0.5 instead.
            Camera.rect = new Rect(0.0f, 0.0f, 0.5f, 1.0f);
            fullscreen.SetValueAndForceNotify(false);
        }

        public void ToRightScreen()
        {
            Camera.enabled = true;
            Camera.rect = new Rect(0.5f, 0.0f, 0.5f, 1.0f);
            fullscreen.SetValueAndForceNotify(false);
        }

        public Vector2 PixelCenter =>
            new Vector2(Camera.pixelRect.x + Camera.pixelWidth / 2f, Camera.pixelRect.y + Camera.pixelHeight / 2f);
    }
}
