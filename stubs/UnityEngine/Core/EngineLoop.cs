// The player loop of the engine stand-in (not a Unity type): one frame runs the main-thread posts, Start,
// Update, coroutines, LateUpdate and the deferred Destroy calls, as Unity's player loop does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => EngineLoop.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (Thread.CurrentThread == mainThread)
					d(state);
				else
				{
					using (var done = new ManualResetEventSlim())
					{
						EngineLoop.Post(() => { d(state); done.Set(); });
						done.Wait();
					}
				}
			}

			public override SynchronizationContext CreateCopy() => this;
		}

		static readonly object gate = new object();
		static Queue<Action> posted = new Queue<Action>();
		static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
		static Thread mainThread = Thread.CurrentThread;

		public static SynchronizationContext Context { get; } = new MainThreadContext();

		// Raised once per frame after all MonoBehaviour.Update calls, before LateUpdate.
		public static event Action Updating;

		// Makes the calling thread the main thread and installs the loop's SynchronizationContext on it.
		public static void Attach()
		{
			mainThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(Context);
		}

		public static void Post(Action action)
		{
			lock (gate)
				posted.Enqueue(action);
		}

		internal static void DestroyLater(Object target, float delay) => destroyQueue.Add((target, Time.time + delay));

		public static void RunFrame()
		{
			if (SynchronizationContext.Current != Context)
				Attach();
			Time.Advance();
			Queue<Action> now;
			lock (gate)
			{
				now = posted;
				posted = new Queue<Action>();
			}
			while (now.Count > 0)
				Guard(now.Dequeue());

			foreach (var b in Snapshot())
				if (b.startPending && b.isActiveAndEnabled)
					Guard(b.RunStart);
			foreach (var b in Snapshot())
				if (b.started && b.isActiveAndEnabled)
					b.Message("FixedUpdate");
			foreach (var b in Snapshot())
				if (b.started && b.isActiveAndEnabled)
					b.Message("Update");
			Guard(() => Updating?.Invoke());
			StepEveryFrame();
			foreach (var b in Snapshot())
				if (b.isActiveAndEnabled)
					StepCoroutines(b, false);
			foreach (var b in Snapshot())
				if (b.started && b.isActiveAndEnabled)
					b.Message("LateUpdate");
			foreach (var b in Snapshot())
				if (b.isActiveAndEnabled)
					StepCoroutines(b, true);
			Input.EndFrame();

			foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				Object.DestroyImmediate(d.target);
			}
		}

		static readonly List<Func<bool>> everyFrame = new List<Func<bool>>();
		static readonly List<Func<bool>> everyFrameAdded = new List<Func<bool>>();

		// Registers work that runs once a frame, after the Update calls, until it returns false (the per-frame waits of
		// the UniRx and UniTask stand-ins).
		internal static void EveryFrame(Func<bool> step)
		{
			lock (gate)
				everyFrameAdded.Add(step);
		}

		static void StepEveryFrame()
		{
			lock (gate)
			{
				everyFrame.AddRange(everyFrameAdded);
				everyFrameAdded.Clear();
			}
			for (int i = 0; i < everyFrame.Count; i++)
			{
				bool keep;
				try
				{
					keep = everyFrame[i]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					keep = false;
				}
				if (!keep)
					everyFrame[i] = null;
			}
			everyFrame.RemoveAll(s => s == null);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
				RunFrame();
		}

		static MonoBehaviour[] Snapshot() => MonoBehaviour.Live.ToArray();

		static void StepCoroutines(MonoBehaviour b, bool endOfFrame)
		{
			foreach (var c in b.Coroutines.ToArray())
				if (c.WaitsForEndOfFrame == endOfFrame && !c.Step(!endOfFrame))
					b.Coroutines.Remove(c);
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
