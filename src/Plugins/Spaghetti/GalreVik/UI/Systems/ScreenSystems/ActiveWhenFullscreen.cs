/*
 * Forces its GameObject active while the screen system reports fullscreen and restores the earlier
 * active state when fullscreen ends.
 */
using UniRx;
using UnityEngine;
using Zenject;
using System;
using JetBrains.Annotations;

namespace Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems
{
    public class ActiveWhenFullscreen : MonoBehaviour
    {
        private ScreenSystem screenSystem;
        private bool wasActive;
        /// <summary>
        /// Set while fullscreen has forced the object on, so repeated true events don't overwrite
        /// wasActive with the forced value; e.g. inactive, true, true, false ends inactive again.
        /// </summary>
        private bool shownByFullscreen;
        [UsedImplicitly]
        [Inject]
        private void Inject(ScreenSystem screenSys)
        {
            screenSystem = screenSys;
            wasActive = gameObject.activeSelf;
            screenSystem.OnFullscreenChanged.Subscribe((fullscreen) =>
            {
                if (fullscreen)
                {
                    if (!shownByFullscreen)
                        wasActive = gameObject.activeSelf;
                    shownByFullscreen = true;
                    gameObject.SetActive(true);
                }
                else
                {
                    shownByFullscreen = false;
                    gameObject.SetActive(wasActive);
                }
            }).AddTo(this);
        }
    }
}
