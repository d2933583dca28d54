// Part of the UniTask stand-in (not a UniTask type): brings continuations back to the engine loop's main thread.
using System;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
	internal static class MainLoop
	{
		public static bool OnMainThread => SynchronizationContext.Current == EngineLoop.Context;

		// Runs the continuation now when on the loop's main thread, else posts it to the loop.
		public static void Run(Action continuation)
		{
			if (OnMainThread)
				continuation();
			else
				EngineLoop.Post(continuation);
		}
	}
}
