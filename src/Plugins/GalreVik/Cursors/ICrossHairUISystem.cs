/*
 * Contract for a crosshair UI that can be switched on or off and exposes a stream of StreamViewer
 * values.
 */
using System;
using Model.Behaviour;

namespace Plugins.GalreVik.Cursors
{
    public interface ICrossHairUISystem
    {
        void SetActive();

        void SetInactive();

        IObservable<StreamViewer> StreamViewerObserver();
    }
}
