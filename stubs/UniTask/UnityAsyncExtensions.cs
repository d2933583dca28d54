// Stand-in for UniTask's awaiting of Unity's AsyncOperation, written from the project's calls
// ('await uwr.SendWebRequest()'): the operation can be awaited, or turned into a UniTask with ToUniTask().
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
	public static class UnityAsyncExtensions
	{
		public static UniTask.Awaiter GetAwaiter(this AsyncOperation operation) => operation.ToUniTask().GetAwaiter();

		public static UniTask ToUniTask(this AsyncOperation operation)
		{
			if (operation.isDone)
				return UniTask.CompletedTask;
			var source = new TaskCompletionSource<bool>();
			Action<AsyncOperation> done = null;
			done = _ =>
			{
				operation.completed -= done;
				source.TrySetResult(true);
			};
			operation.completed += done;
			if (operation.isDone)
				done(operation);
			return new UniTask(source.Task);
		}
	}
}
