// Stand-in for UniTask's UniTask struct, written from the project's calls: 'async UniTask' methods, await,
// UniTask.WhenAll, Delay, Yield, NextFrame, FromResult, CompletedTask. A struct over System.Threading.Tasks.Task;
// awaiting it resumes on the engine loop's main thread; Yield/NextFrame/Delay count frames or game time there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
	[AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
	public readonly struct UniTask
	{
		readonly Task task;

		public UniTask(Task task)
		{
			this.task = task;
		}

		public static UniTask CompletedTask => default(UniTask);

		public Task AsTask() => task ?? Task.CompletedTask;

		public Awaiter GetAwaiter() => new Awaiter(task);

		public override string ToString() => task == null ? "Succeeded" : task.Status.ToString();

		public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);

		// Continues at the start of the next frame of the engine loop.
		public static YieldAwaitable Yield() => default(YieldAwaitable);

		// Completes in the next frame of the engine loop, after its Update calls.
		public static UniTask NextFrame()
		{
			var source = new TaskCompletionSource<bool>();
			int frame = Time.frameCount;
			EngineLoop.EveryFrame(() =>
			{
				if (Time.frameCount <= frame)
					return true;
				source.TrySetResult(true);
				return false;
			});
			return new UniTask(source.Task);
		}

		public static UniTask Delay(int millisecondsDelay) => Delay(TimeSpan.FromMilliseconds(millisecondsDelay));

		// Completes on the engine loop once the delay has passed in game time (Time.time).
		public static UniTask Delay(TimeSpan delay)
		{
			var source = new TaskCompletionSource<bool>();
			float due = Time.time + (float)delay.TotalSeconds;
			EngineLoop.EveryFrame(() =>
			{
				if (Time.time < due)
					return true;
				source.TrySetResult(true);
				return false;
			});
			return new UniTask(source.Task);
		}

		public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>)tasks);

		public static UniTask WhenAll(IEnumerable<UniTask> tasks) =>
			new UniTask(Task.WhenAll(tasks.Select(t => t.AsTask()).ToArray()));

		public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks) => WhenAll((IEnumerable<UniTask<T>>)tasks);

		public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks) =>
			new UniTask<T[]>(Task.WhenAll(tasks.Select(t => t.AsTask()).ToArray()));

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			readonly Task task;

			public Awaiter(Task task)
			{
				this.task = task;
			}

			public bool IsCompleted => task == null || task.IsCompleted;

			public void GetResult()
			{
				if (task != null)
					task.GetAwaiter().GetResult();
			}

			public void OnCompleted(Action continuation) => Schedule(task, continuation);

			public void UnsafeOnCompleted(Action continuation) => Schedule(task, continuation);

			internal static void Schedule(Task task, Action continuation)
			{
				if (task == null || task.IsCompleted)
				{
					MainLoop.Run(continuation);
					return;
				}
				task.ContinueWith(_ => MainLoop.Run(continuation), CancellationToken.None,
					TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
			}
		}
	}

	// What UniTask.Yield() returns: resumes at the start of the next frame of the engine loop.
	public readonly struct YieldAwaitable
	{
		public Awaiter GetAwaiter() => default(Awaiter);

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			public bool IsCompleted => false;

			public void GetResult()
			{
			}

			public void OnCompleted(Action continuation) => EngineLoop.Post(continuation);

			public void UnsafeOnCompleted(Action continuation) => EngineLoop.Post(continuation);
		}
	}
}

namespace Cysharp.Threading.Tasks
{
	public static class UniTaskExtensions
	{
		// Runs on without being awaited; a failure is logged, as UniTask reports unobserved exceptions.
		public static void Forget(this UniTask task) => task.AsTask().ContinueWith(Report, System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);

		public static void Forget<T>(this UniTask<T> task) => task.AsTask().ContinueWith(Report, System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);

		static void Report(System.Threading.Tasks.Task t) => UnityEngine.Debug.LogException(t.Exception.GetBaseException());
	}
}
