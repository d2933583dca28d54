/*
 * Hides its GameObject while the screen system is fullscreen and restores its earlier active state
 * on returning to split screen.
 */
using UniRx;
using UnityEngine;
using Zenject;
using System;
using JetBrains.Annotations;

namespace Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems
{
    public class InactiveWhenFullscreen : MonoBehaviour
    {
        private ScreenSystem screenSystem;
        private bool wasActive;
        /// <summary>
        /// Keeps repeated fullscreen events from recording the forced inactive state as wasActive;
        /// e.g. active, true, true, false ends active.
        /// </summary>
        private bool hiddenByFullscreen;
        [UsedImplicitly]
        [Inject]
        private void Inject(ScreenSystem screenSys)
        {
            screenSystem = screenSys;
            wasActive = gameObject.activeSelf;
        }
        private void Awake()
        {
            // Subscribing in Awake relies on Inject having run first to set screenSystem.
            screenSystem.OnFullscreenChanged.Subscribe((fullscreen) =>
            {
                if (fullscreen)
                {
                    if (!hiddenByFullscreen)
                        wasActive = gameObject.activeSelf;
                    hiddenByFullscreen = true;
                    gameObject.SetActive(false);
                }
                else
                {
                    hiddenByFullscreen = false;
                    gameObject.SetActive(wasActive);
                }
            }).AddTo(this);
        }
    }
}
