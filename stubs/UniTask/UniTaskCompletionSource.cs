// Stand-in for UniTask's UniTaskCompletionSource<T>, written from the project's calls (new(), Task,
// TrySetResult). Hands on to TaskCompletionSource<T>.
using System;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
	public class UniTaskCompletionSource<T>
	{
		readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>();

		public UniTask<T> Task => new UniTask<T>(source.Task);

		public bool TrySetResult(T result) => source.TrySetResult(result);
	}
}
