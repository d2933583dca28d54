// Stand-in for UniRx's 'await observable', written from the project's calls (await Observable.NextFrame(),
// await Observable.NextFrame().GetAwaiter(), await Observable.FromMicroCoroutine(...)): the awaiter subscribes
// at once and resumes with the last value (default if none) when the observable completes.
using System;
using System.Runtime.CompilerServices;

namespace UniRx
{
	public static partial class Observable
	{
		public static ObservableAwaiter<T> GetAwaiter<T>(this IObservable<T> source) => new ObservableAwaiter<T>(source);
	}

	public sealed class ObservableAwaiter<T> : ICriticalNotifyCompletion, IObserver<T>
	{
		readonly object gate = new object();
		T lastValue;
		Exception error;
		bool completed;
		Action continuation;

		internal ObservableAwaiter(IObservable<T> source)
		{
			source.Subscribe(this);
		}

		public ObservableAwaiter<T> GetAwaiter() => this;

		public bool IsCompleted
		{
			get { lock (gate) return completed; }
		}

		public T GetResult()
		{
			lock (gate)
			{
				if (!completed)
					throw new InvalidOperationException("The observable has not completed yet.");
				if (error != null)
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
				return lastValue;
			}
		}

		public void OnCompleted(Action continuation)
		{
			bool runNow;
			lock (gate)
			{
				runNow = completed;
				if (!runNow)
					this.continuation += continuation;
			}
			if (runNow)
				continuation();
		}

		public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);

		void IObserver<T>.OnNext(T value)
		{
			lock (gate)
				lastValue = value;
		}

		void IObserver<T>.OnError(Exception e)
		{
			lock (gate)
				error = e;
			Finish();
		}

		void IObserver<T>.OnCompleted() => Finish();

		void Finish()
		{
			Action run;
			lock (gate)
			{
				if (completed)
					return;
				completed = true;
				run = continuation;
				continuation = null;
			}
			run?.Invoke();
		}
	}
}
