/*
 * Drives an orthographic top-down camera. It pans across the horizontal X/Z plane scaled by frame
 * time, zooms by changing orthographic size within 1 to 75, and casts rays from screen points.
 * Zenject injects the wheel source before Start subscribes to it.
 */
using System.Diagnostics;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using Plugins.Spaghetti.GalreVik.Cameras;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Zenject;

namespace UI.Cameras
{
    public class TopdownCamera : CameraBase
    {
        public bool InvertCameraDrag = true;
        public static float DragSpeedCamera = 2.0f; //higher is faster

        MouseWheelSystem mouseWheelSystem;

        [Inject, UsedImplicitly]
        void Inject(MouseWheelSystem mouseWheelSys)
        {
            mouseWheelSystem = mouseWheelSys;
        }

        void Start()
        {
            // Wheel input only zooms while the zoom modifier is held and rotation is not; the
            // delta is negated and scaled by ten, so a delta of 1 shrinks the size by 10.
            mouseWheelSystem.OnMouseWheelRotated
                .Where(_ => !SmartKeys.Modifier.Rotation && SmartKeys.Modifier.Zoom)
                .Subscribe(d => { Zoom(-d * 10); })
                .AddTo(this);
        }

        public void SetEnabled(bool setEnabled)
        {
            Camera.enabled = setEnabled;
        }

        public void Move(Vector2 delta)
        {
            var pos = Camera.transform.position;

            // delta.y moves along world Z and height stays fixed; e.g. delta (10,0) at speed 2 and
            // 0.02 s per frame moves X by 0.4.
            Camera.transform.position = new Vector3(
                pos.x + delta.x * DragSpeedCamera * Time.deltaTime,
                pos.y,
                pos.z + delta.y * DragSpeedCamera * Time.deltaTime);
        }

        public RaycastHit Raycast(Vector2 screenPosition, Infrastructure.Layers.Mask layerMask, float distance = 1000)
        {
            RaycastHit hit;
            // When nothing is hit within distance, the returned hit keeps default values, with a
            // null collider.
            Physics.Raycast(Camera.ScreenPointToRay(screenPosition), out hit, distance, (int) layerMask);
            return hit;
        }

        public void Zoom(float d = 1)
        {
            // Size 70 with d = 10 becomes 75, not 80.
            Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize + d, 1, 75);
        }

        [Conditional("DEBUG_TOPDOWNCAMERA")]
        static void Log(string msg)
        {
        }
    }
}
