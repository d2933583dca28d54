// Stand-in for the observable over an Addressables load, written from the project's call
// (Addressables.LoadSceneAsync(...).ToObservable().Last()): publishes the handle's Result once it is done
// (checked on subscribe and then once a frame on the engine loop), or its error, then completes.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class AsyncOperationHandleExtensions
	{
		public static IObservable<T> ToObservable<T>(this AsyncOperationHandle<T> handle) =>
			RxObservable.Create<T>(observer =>
			{
				bool stopped = false;
				bool Done()
				{
					if (stopped)
						return true;
					if (!handle.IsDone)
						return false;
					if (handle.Status == AsyncOperationStatus.Failed)
						observer.OnError(handle.OperationException ?? new Exception("The operation failed."));
					else
					{
						observer.OnNext(handle.Result);
						observer.OnCompleted();
					}
					return true;
				}
				if (!Done())
					UnityEngine.EngineLoop.EveryFrame(() => !Done());
				return System.Reactive.Disposables.Disposable.Create(() => stopped = true);
			});
	}
}
