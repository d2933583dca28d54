// Part of the UniTask stand-in (not a UniTask type): brings continuations back to the engine loop's main
// thread and runs UniTask's per-frame waits (NextFrame, Delay) once a frame on that loop.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
	internal static class MainLoop
	{
		static readonly object gate = new object();
		static readonly List<Func<bool>> running = new List<Func<bool>>();
		static readonly List<Func<bool>> added = new List<Func<bool>>();
		static bool hooked;

		public static bool OnMainThread => SynchronizationContext.Current == EngineLoop.Context;

		// Runs the continuation now when on the loop's main thread, else posts it to the loop.
		public static void Run(Action continuation)
		{
			if (OnMainThread)
				continuation();
			else
				EngineLoop.Post(continuation);
		}

		// Registers work that runs once a frame, after the Update calls, until it returns false.
		public static void EveryFrame(Func<bool> step)
		{
			lock (gate)
			{
				added.Add(step);
				if (!hooked)
				{
					hooked = true;
					EngineLoop.Updating += Tick;
				}
			}
		}

		static void Tick()
		{
			lock (gate)
			{
				running.AddRange(added);
				added.Clear();
			}
			for (int i = 0; i < running.Count; i++)
			{
				bool keep;
				try
				{
					keep = running[i]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					keep = false;
				}
				if (!keep)
					running[i] = null;
			}
			running.RemoveAll(s => s == null);
		}
	}
}
