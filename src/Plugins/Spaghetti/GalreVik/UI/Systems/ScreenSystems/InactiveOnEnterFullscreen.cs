/*
 * Deactivates its GameObject each time the screen system enters fullscreen; nothing here
 * reactivates it when fullscreen ends.
 */
using UniRx;
using UnityEngine;
using Zenject;
using JetBrains.Annotations;

namespace Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems
{
    public class InactiveOnEnterFullscreen : MonoBehaviour
    {
        private ScreenSystem screenSystem;
        [UsedImplicitly]
        [Inject]
        private void Inject(ScreenSystem screenSys)
        {
            screenSystem = screenSys;
        }

        private void Awake()
        {
            // Awake uses screenSystem, so Inject must already have assigned it.
            screenSystem.OnFullscreenChanged
                .Where(fullscreen => fullscreen)
                .Subscribe(_ =>
                {
                    gameObject.SetActive(false);
                }).AddTo(this);
        }
    }
}
