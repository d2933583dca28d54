using System;
using UniRx;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// The number an input field holds: Value is the last number typed or set; subscribers hear of the numbers typed
    /// (and of UpdateValue with notify), not of SetValueWithoutNotify.
    /// </summary>
    public class InputFieldValue<T> : IObservable<T>
    {
        private readonly Subject<T> changed = new Subject<T>();

        public T Value { get; private set; }

        public void Set(T value, bool notify)
        {
            Value = value;
            if (notify)
            {
                changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) => changed.Subscribe(observer);
    }
}
