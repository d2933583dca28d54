// Stand-in for UniRx's Observable operators, written from the project's calls: Where, Select, SelectMany,
// Merge, Take, Share, DoOnCompleted, First, Last, LastOrDefault, AsObservable, AsSingleUnitObservable,
// WhenAll. The work is handed on to System.Reactive; First/Last/LastOrDefault stay observables, as in UniRx.
using System;
using System.Collections.Generic;
using System.Linq;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => RxObservable.Where(source, predicate);

		public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => RxObservable.Select(source, selector);

		public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) => RxObservable.SelectMany(source, selector);

		public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IEnumerable<TResult>> selector) => RxObservable.SelectMany(source, selector);

		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] others) =>
			RxObservable.Merge(new[] { first }.Concat(others));

		public static IObservable<T> Take<T>(this IObservable<T> source, int count) => RxObservable.Take(source, count);

		// One subscription to the source shared by all subscribers while any is there.
		public static IObservable<T> Share<T>(this IObservable<T> source) => RxObservable.RefCount(RxObservable.Publish(source));
		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => RxObservable.StartWith(source, value);
		public static IObservable<T> StartWith<T>(this IObservable<T> source, IEnumerable<T> values) => RxObservable.StartWith(source, values);

		public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => RxObservable.Do(source, _ => { }, onCompleted);

		public static IObservable<T> First<T>(this IObservable<T> source) => RxObservable.FirstAsync(source);

		public static IObservable<T> Last<T>(this IObservable<T> source) => RxObservable.LastAsync(source);

		public static IObservable<T> LastOrDefault<T>(this IObservable<T> source) => RxObservable.LastOrDefaultAsync(source);

		public static IObservable<T> AsObservable<T>(this IObservable<T> source) => RxObservable.AsObservable(source);

		// Ignores the values and publishes one Unit when the source completes.
		public static IObservable<Unit> AsSingleUnitObservable<T>(this IObservable<T> source) =>
			RxObservable.Concat(RxObservable.IgnoreElements(RxObservable.Select(source, _ => Unit.Default)), RxObservable.Return(Unit.Default));

		public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources) => WhenAll((IEnumerable<IObservable<T>>)sources);

		// Waits for every source to complete and publishes the last value of each (default if it had none).
		public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources)
		{
			var list = sources.ToArray();
			return RxObservable.Create<T[]>(observer =>
			{
				if (list.Length == 0)
				{
					observer.OnNext(new T[0]);
					observer.OnCompleted();
					return System.Reactive.Disposables.Disposable.Empty;
				}
				var gate = new object();
				var values = new T[list.Length];
				int left = list.Length;
				bool failed = false;
				var subscriptions = new CompositeDisposable();
				for (int i = 0; i < list.Length; i++)
				{
					int index = i;
					subscriptions.Add(list[i].Subscribe(new AnonymousObserver<T>(
						v => { lock (gate) values[index] = v; },
						e =>
						{
							lock (gate)
							{
								if (failed)
									return;
								failed = true;
							}
							observer.OnError(e);
						},
						() =>
						{
							lock (gate)
							{
								if (failed || --left > 0)
									return;
							}
							observer.OnNext(values);
							observer.OnCompleted();
						})));
				}
				return subscriptions;
			});
		}
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}

		public void OnNext(T value) => onNext?.Invoke(value);
		public void OnError(Exception error) => onError?.Invoke(error);
		public void OnCompleted() => onCompleted?.Invoke();
	}
}
