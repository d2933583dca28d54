// Stand-in for UniRx's Subject<T>, written from the project's calls (new(), OnNext, Dispose, Subscribe);
// the observer bookkeeping is handed on to System.Reactive's Subject<T>.
using System;

namespace UniRx
{
	public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
	{
		readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();
		bool disposed;

		public void OnNext(T value)
		{
			if (!disposed)
				inner.OnNext(value);
		}

		public void OnError(Exception error)
		{
			if (!disposed)
				inner.OnError(error);
		}

		public void OnCompleted()
		{
			if (!disposed)
				inner.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (observer == null)
				throw new ArgumentNullException(nameof(observer));
			if (disposed)
				throw new ObjectDisposedException(nameof(Subject<T>));
			return inner.Subscribe(observer);
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			inner.Dispose();
		}
	}
}
