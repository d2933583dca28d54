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
                    wasActive = gameObject.activeSelf;
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(wasActive);
                }
            }).AddTo(this);
        }
    }
}
