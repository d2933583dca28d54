// Stand-in for UniRx's frame and time sources, written from the project's calls: Observable.EveryUpdate(),
// NextFrame(), Timer(TimeSpan), Empty<T>(), FromMicroCoroutine(...), and x.ObserveEveryValueChanged(selector).
// They run on the engine loop (once a frame, after the Update calls); Timer counts game time (Time.time).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static partial class Observable
	{
		// Publishes 0, 1, 2, ... once a frame.
		public static IObservable<long> EveryUpdate() =>
			RxObservable.Create<long>(observer =>
			{
				bool stopped = false;
				long count = 0;
				EngineLoop.EveryFrame(() =>
				{
					if (stopped)
						return false;
					observer.OnNext(count++);
					return !stopped;
				});
				return System.Reactive.Disposables.Disposable.Create(() => stopped = true);
			});

		// Publishes one Unit in the next frame, then completes.
		public static IObservable<Unit> NextFrame() =>
			RxObservable.Create<Unit>(observer =>
			{
				bool stopped = false;
				int frame = Time.frameCount;
				EngineLoop.EveryFrame(() =>
				{
					if (stopped)
						return false;
					if (Time.frameCount <= frame)
						return true;
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
					return false;
				});
				return System.Reactive.Disposables.Disposable.Create(() => stopped = true);
			});

		// Publishes 0 once dueTime of game time has passed, then completes.
		public static IObservable<long> Timer(TimeSpan dueTime) =>
			RxObservable.Create<long>(observer =>
			{
				bool stopped = false;
				float due = Time.time + (float)dueTime.TotalSeconds;
				EngineLoop.EveryFrame(() =>
				{
					if (stopped)
						return false;
					if (Time.time < due)
						return true;
					observer.OnNext(0L);
					observer.OnCompleted();
					return false;
				});
				return System.Reactive.Disposables.Disposable.Create(() => stopped = true);
			});

		public static IObservable<T> Empty<T>() => RxObservable.Empty<T>();

		// Runs the coroutine once a frame for each subscriber; publishes one Unit when it ends, then completes.
		public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine) =>
			RxObservable.Create<Unit>(observer =>
				MicroCoroutine.Start(
					coroutine(),
					() =>
					{
						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					},
					observer.OnError));

		// Publishes the selected value now and again in each frame where it differs; completes when the source
		// is a UnityEngine.Object that has been destroyed.
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, IEqualityComparer<TProperty> comparer = null)
			where TSource : class
		{
			comparer = comparer ?? EqualityComparer<TProperty>.Default;
			return RxObservable.Create<TProperty>(observer =>
			{
				bool stopped = false;
				if (IsGone(source))
				{
					observer.OnCompleted();
					return System.Reactive.Disposables.Disposable.Empty;
				}
				var last = propertySelector(source);
				observer.OnNext(last);
				EngineLoop.EveryFrame(() =>
				{
					if (stopped)
						return false;
					if (IsGone(source))
					{
						observer.OnCompleted();
						return false;
					}
					TProperty now;
					try
					{
						now = propertySelector(source);
					}
					catch (Exception e)
					{
						observer.OnError(e);
						return false;
					}
					if (!comparer.Equals(last, now))
					{
						last = now;
						observer.OnNext(now);
					}
					return !stopped;
				});
				return System.Reactive.Disposables.Disposable.Create(() => stopped = true);
			});
		}

		static bool IsGone(object source) =>
			source == null || (source is UnityEngine.Object o && o == null);
	}
}
