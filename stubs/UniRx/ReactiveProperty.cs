// Stand-in for UniRx's ReactiveProperty<T>, written from the project's calls: new() / new(value), Value,
// SetValueAndForceNotify, HasValue, AsObservable, Subscribe (publishes the current value to each new
// subscriber once it has one; setting an equal value publishes nothing).
using System;
using System.Collections.Generic;

namespace UniRx
{
	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		[NonSerialized] readonly Subject<T> publisher = new Subject<T>();
		T value;
		bool hasValue;
		bool disposed;

		public ReactiveProperty()
		{
		}

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
			hasValue = true;
		}

		protected virtual IEqualityComparer<T> EqualityComparer => EqualityComparer<T>.Default;

		public bool HasValue => hasValue;

		public T Value
		{
			get => value;
			set
			{
				if (hasValue && EqualityComparer.Equals(this.value, value))
					return;
				SetValueAndForceNotify(value);
			}
		}

		public void SetValueAndForceNotify(T value)
		{
			this.value = value;
			hasValue = true;
			if (!disposed)
				publisher.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (observer == null)
				throw new ArgumentNullException(nameof(observer));
			if (disposed)
			{
				observer.OnCompleted();
				return System.Reactive.Disposables.Disposable.Empty;
			}
			if (hasValue)
				observer.OnNext(value);
			return publisher.Subscribe(observer);
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			publisher.OnCompleted();
			publisher.Dispose();
		}

		public override string ToString() => value == null ? "(null)" : value.ToString();
	}
}
