/*
 * Hides its GameObject only while the screen system is fullscreen in 3D mode and shows it
 * otherwise, both at injection and on each fullscreen change.
 */
using UniRx;
using UnityEngine;
using Zenject;
using JetBrains.Annotations;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems
{
    public class InactiveIn3DFullscreen : MonoBehaviour
    {
        private ScreenSystem screenSystem;

        [Inject]
        private void Inject(ScreenSystem screenSys)
        {
            screenSystem = screenSys;
            // Tied to destruction, not deactivation, so a hidden object can still show itself
            // again.
            screenSystem.OnFullscreenChanged.Subscribe((fullscreen) =>
            {
                Debug.Log($"fullscreen {fullscreen} triggered and screentype: {screenSystem.ScreenType}");
                CheckForFullscreen();
            }).AddTo(this);
            // Applies the current state straight away, since the stream only reports later
            // changes.
            Initialize();
        }

        private void Initialize()
        {
            CheckForFullscreen();
        }

        private void CheckForFullscreen()
        {
            if (screenSystem.Fullscreen && screenSystem.ScreenType == FullscreenType.ThreeD)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
}
