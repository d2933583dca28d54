// Stand-in for UniRx's Subscribe(Action...) overloads, written from the project's calls: Subscribe(),
// Subscribe(onNext), Subscribe(onNext, onError), Subscribe(onNext, onCompleted), Subscribe(onNext, onError, onCompleted).
// Declared in the global namespace on purpose: System.Reactive's System.ObservableExtensions has the same
// overloads and is in scope wherever a file says 'using System;'. Extension methods declared directly in the
// global namespace are looked up before those of imported namespaces, so these are taken and the calls are
// not ambiguous (and files without 'using System;' find them too). The work is handed on to System.Reactive.
using System;

public static class UniRxObserverExtensions
{
	public static IDisposable Subscribe<T>(this IObservable<T> source) =>
		System.ObservableExtensions.Subscribe(source);

	public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
		System.ObservableExtensions.Subscribe(source, onNext);

	public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
		System.ObservableExtensions.Subscribe(source, onNext, onError);

	public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) =>
		System.ObservableExtensions.Subscribe(source, onNext, onCompleted);

	public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
		System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
}
