/*
 * Polls Unity's scroll-wheel axis on every Zenject tick and publishes each non-zero reading to
 * subscribers of OnMouseWheelRotated.
 */
using System;
using UniRx;
using Zenject;
using UnityInput = UnityEngine.Input;
using UnityMath = UnityEngine.Mathf;
using HotkeyListenerAttribute = Plugins.Spaghetti.GalreVik.Util.Attributes.HotkeyListenerAttribute;

namespace Plugins.Spaghetti.GalreVik.Util.Hardware
{
    public class MouseWheelSystem : ITickable
    {
        private readonly Subject<float> mouseWheelRotatedSubject = new Subject<float>();
        public IObservable<float> OnMouseWheelRotated => mouseWheelRotatedSubject.AsObservable();
        
        [HotkeyListener]
        public void Tick() 
        {
            var d = UnityInput.GetAxis("Mouse ScrollWheel");
            // Magnitudes up to 1e-6 count as no scroll, so idle frames emit nothing; the sign of d
            // gives the scroll direction.
            if (!(UnityMath.Abs(d) > 0.000001f))
            {
                return;
            }

            mouseWheelRotatedSubject.OnNext(d);
        }
    }

}
