/*
 * Switches two cameras between fullscreen and split-screen layouts, tracks the current mode, and
 * broadcasts each switch as a bool on OnFullscreenChanged.
 */
using System;
using UnityEngine;
using UniRx;
using Plugins.Spaghetti.GalreVik.Cameras;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Types;

namespace Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems
{
    public class ScreenSystem
    {
        public bool Fullscreen { get; private set; }
        public FullscreenType ScreenType;
        private readonly Subject<bool> fullscreenSubject = new Subject<bool>();
        public IObservable<bool> OnFullscreenChanged => fullscreenSubject.AsObservable();
        public void ToFullscreen(CameraBase cameraToFull, CameraBase cameraDisabled, FullscreenType type)
        {
            // Passing one camera for both roles is ignored, with no state change or event.
            if (cameraToFull == cameraDisabled) { return; }
            cameraToFull.ToFullscreen();
            cameraDisabled.DisableRendering();
            Fullscreen = true;
            ScreenType = type;
            // State is updated before the event so subscribers reading Fullscreen or ScreenType
            // see the new values; the subject keeps no last value for late subscribers.
            fullscreenSubject.OnNext(true);
        }
        public void ToSplitscreen(CameraBase left, CameraBase right)
        {
            left.EnableRendering();
            right.EnableRendering();
            left.ToLeftScreen();
            right.ToRightScreen();
            Fullscreen = false;
            ScreenType = FullscreenType.None;
            fullscreenSubject.OnNext(false);
        }
    }
}
