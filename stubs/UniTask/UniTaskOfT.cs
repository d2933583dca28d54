// Stand-in for UniTask's UniTask<T> struct, written from the project's calls ('async UniTask<T>' methods,
// await, UniTask.FromResult, UniTask.WhenAll): a struct over Task<T> (or a ready value); awaiting it resumes
// on the engine loop's main thread.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
	[AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
	public readonly struct UniTask<T>
	{
		readonly Task<T> task;
		readonly T result;

		public UniTask(T result)
		{
			this.result = result;
			task = null;
		}

		public UniTask(Task<T> task)
		{
			this.task = task;
			result = default(T);
		}

		public Task<T> AsTask() => task ?? Task.FromResult(result);

		public Awaiter GetAwaiter() => new Awaiter(task, result);

		public override string ToString() => task == null ? "(" + result + ")" : task.Status.ToString();

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			readonly Task<T> task;
			readonly T result;

			public Awaiter(Task<T> task, T result)
			{
				this.task = task;
				this.result = result;
			}

			public bool IsCompleted => task == null || task.IsCompleted;

			public T GetResult() => task == null ? result : task.GetAwaiter().GetResult();

			public void OnCompleted(Action continuation) => UniTask.Awaiter.Schedule(task, continuation);

			public void UnsafeOnCompleted(Action continuation) => UniTask.Awaiter.Schedule(task, continuation);
		}
	}
}
