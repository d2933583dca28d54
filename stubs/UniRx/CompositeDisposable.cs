// Stand-in for UniRx's CompositeDisposable, written from the project's calls (new(), Add via AddTo, Dispose):
// a collection of disposables that disposes them all once; anything added after that is disposed at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
	{
		readonly object gate = new object();
		readonly List<IDisposable> items = new List<IDisposable>();
		bool disposed;

		public CompositeDisposable()
		{
		}

		public bool IsDisposed => disposed;

		public int Count
		{
			get { lock (gate) return items.Count; }
		}

		public bool IsReadOnly => false;

		public void Add(IDisposable item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			bool disposeNow;
			lock (gate)
			{
				disposeNow = disposed;
				if (!disposed)
					items.Add(item);
			}
			if (disposeNow)
				item.Dispose();
		}

		public bool Remove(IDisposable item)
		{
			bool removed;
			lock (gate)
				removed = items.Remove(item);
			if (removed)
				item.Dispose();
			return removed;
		}

		// Disposes what it holds and stays usable.
		public void Clear()
		{
			IDisposable[] old;
			lock (gate)
			{
				old = items.ToArray();
				items.Clear();
			}
			foreach (var d in old)
				d.Dispose();
		}

		public void Dispose()
		{
			lock (gate)
			{
				if (disposed)
					return;
				disposed = true;
			}
			Clear();
		}

		public bool Contains(IDisposable item)
		{
			lock (gate)
				return items.Contains(item);
		}

		public void CopyTo(IDisposable[] array, int arrayIndex)
		{
			lock (gate)
				items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<IDisposable> GetEnumerator()
		{
			lock (gate)
				return ((IEnumerable<IDisposable>)items.ToArray()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
