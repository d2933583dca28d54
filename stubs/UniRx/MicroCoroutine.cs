// Part of the UniRx stand-in (not a UniRx type): steps an IEnumerator once a frame on the engine loop, as
// UniRx's micro coroutines do ('yield return null' waits a frame; a yielded IEnumerator runs nested).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	internal sealed class MicroCoroutine
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly Action onFinished;
		readonly Action<Exception> onError;
		bool stopped;

		MicroCoroutine(IEnumerator routine, Action onFinished, Action<Exception> onError)
		{
			stack.Push(routine);
			this.onFinished = onFinished;
			this.onError = onError;
		}

		// Runs the first step now and the others once a frame; the returned handle stops it.
		public static IDisposable Start(IEnumerator routine, Action onFinished = null, Action<Exception> onError = null)
		{
			var c = new MicroCoroutine(routine, onFinished, onError);
			if (c.Step())
				UnityEngine.EngineLoop.EveryFrame(c.Step);
			return System.Reactive.Disposables.Disposable.Create(() => c.stopped = true);
		}

		bool Step()
		{
			if (stopped)
				return false;
			while (stack.Count > 0)
			{
				bool more;
				try
				{
					more = stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					stopped = true;
					if (onError == null)
						throw;
					onError(e);
					return false;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				if (stack.Peek().Current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				return true;
			}
			stopped = true;
			onFinished?.Invoke();
			return false;
		}
	}
}
