// Stand-in for UniRx's observables on UnityEngine.UI widgets, written from the project's calls:
// Button.OnClickAsObservable(), and OnValueChangedAsObservable() on Toggle, Slider and InputField (these
// publish the widget's current value on Subscribe, then each change).
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityUIExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();

		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) =>
			StartingWith(() => toggle.isOn, toggle.onValueChanged);

		public static IObservable<float> OnValueChangedAsObservable(this Slider slider) =>
			StartingWith(() => slider.value, slider.onValueChanged);

		public static IObservable<string> OnValueChangedAsObservable(this InputField inputField) =>
			StartingWith(() => inputField.text, inputField.onValueChanged);

		static IObservable<T> StartingWith<T>(Func<T> current, UnityEvent<T> changed) =>
			RxObservable.Create<T>(observer =>
			{
				observer.OnNext(current());
				return changed.AsObservable().Subscribe(observer);
			});
	}
}
