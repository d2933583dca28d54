// Stand-in for UniRx's UnityEvent.AsObservable(), written from the project's calls (button.onClick.AsObservable(),
// dropdown/slider/inputField.onValueChanged.AsObservable()): a listener is added on Subscribe and removed on Dispose.
using System;
using UnityEngine.Events;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityEventExtensions
	{
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) =>
			RxObservable.Create<Unit>(observer =>
			{
				UnityAction listener = () => observer.OnNext(Unit.Default);
				unityEvent.AddListener(listener);
				return System.Reactive.Disposables.Disposable.Create(() => unityEvent.RemoveListener(listener));
			});

		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) =>
			RxObservable.Create<T>(observer =>
			{
				UnityAction<T> listener = observer.OnNext;
				unityEvent.AddListener(listener);
				return System.Reactive.Disposables.Disposable.Create(() => unityEvent.RemoveListener(listener));
			});
	}
}
