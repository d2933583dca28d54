using System;
using Plugins.GalreVik.Cursors;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using UniRx;
using Zenject;

namespace UI.Views
{
    // Keeps the crosshair off while the plan (2D) fills the screen, and gives it back its state when the 3D view shows again.
    public class ViewFullscreenHelper : IDisposable
    {
        private readonly ScreenSystem screenSystem;
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        [Inject]
        public ViewFullscreenHelper(ScreenSystem screenSys)
        {
            screenSystem = screenSys;
        }

        public void Register(CrosshairUISystem crosshair)
        {
            var wasActive = crosshair.IsActive;
            screenSystem.OnFullscreenChanged.Subscribe(_ =>
            {
                if (screenSystem.Fullscreen && screenSystem.ScreenType == FullscreenType.TwoD)
                {
                    wasActive = wasActive || crosshair.IsActive;
                    crosshair.SetInactive();
                }
                else if (wasActive)
                {
                    crosshair.SetActive();
                    wasActive = false;
                }
            }).AddTo(compositeDisposable);
        }

        public void Dispose()
        {
            compositeDisposable.Dispose();
        }
    }
}
