/*
 * A component that destroys itself as soon as Zenject injects it, so it does not stay on its game
 * object. Dispose releases the composite disposable it holds.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Debug
{
    public class DebugEmergencyExit : MonoBehaviour, IDisposable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        [Inject]
        private void Inject()
        {
            Destroy(this);
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
