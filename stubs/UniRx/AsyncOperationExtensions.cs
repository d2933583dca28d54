// Stand-in for UniRx's AsyncOperation observables, written from the project's calls:
// SceneManager.UnloadSceneAsync(...).AsObservable() and operation.AsAsyncOperationObservable():
// both publish the operation once it is done, then complete.
using System;
using UnityEngine;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class AsyncOperationExtensions
	{
		public static IObservable<AsyncOperation> AsObservable(this AsyncOperation operation) => WhenDone(operation);

		public static IObservable<T> AsAsyncOperationObservable<T>(this T operation) where T : AsyncOperation => WhenDone(operation);

		static IObservable<T> WhenDone<T>(T operation) where T : AsyncOperation =>
			RxObservable.Create<T>(observer =>
			{
				bool stopped = false;
				Action<AsyncOperation> done = null;
				done = _ =>
				{
					operation.completed -= done;
					if (stopped)
						return;
					observer.OnNext(operation);
					observer.OnCompleted();
				};
				if (operation.isDone)
					done(operation);
				else
					operation.completed += done;
				return System.Reactive.Disposables.Disposable.Create(() =>
				{
					stopped = true;
					operation.completed -= done;
				});
			});
	}
}
