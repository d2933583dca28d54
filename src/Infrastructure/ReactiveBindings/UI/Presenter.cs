using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Infrastructure.ReactiveBindings.UI
{
    /// <summary>
    /// Base of the views: binds streams and widgets to the view's methods until the view is destroyed.
    /// Bind(widget), OnChange(widget) and OnClick(button) report the user's changes (a view binds before it has an item).
    /// </summary>
    public abstract class Presenter : MonoBehaviour
    {
        private readonly CompositeDisposable bindings = new CompositeDisposable();

        protected Binding<T> Bind<T>(IObservable<T> source)
        {
            return new Binding<T>(source, bindings);
        }

        protected Binding<bool> Bind(Toggle toggle)
        {
            return Bind(toggle.onValueChanged.AsObservable());
        }

        protected Binding<float> Bind(Slider slider)
        {
            return Bind(slider.onValueChanged.AsObservable()); // the user's moves only: its view binds before it has an item
        }

        protected Binding<int> Bind(TMP_Dropdown dropdown)
        {
            return Bind(dropdown.onValueChanged.AsObservable());
        }

        protected Binding<string> Bind(TMP_InputField inputField)
        {
            return Bind(inputField.onEndEdit.AsObservable());
        }

        protected Binding<T> When<T>(IObservable<T> source)
        {
            return Bind(source);
        }

        protected Binding<T> OnChange<T>(IObservable<T> source)
        {
            return Bind(source);
        }

        protected Binding<bool> OnChange(Toggle toggle)
        {
            return Bind(toggle.onValueChanged.AsObservable());
        }

        protected Binding<float> OnChange(Slider slider)
        {
            return Bind(slider.onValueChanged.AsObservable());
        }

        protected Binding<int> OnChange(TMP_Dropdown dropdown)
        {
            return Bind(dropdown.onValueChanged.AsObservable());
        }

        protected Binding<Unit> OnClick(Button button)
        {
            return Bind(button.OnClickAsObservable());
        }

        protected virtual void OnDestroy()
        {
            bindings.Dispose();
        }
    }
}
