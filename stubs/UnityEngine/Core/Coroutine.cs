// Stand-in for Unity's coroutines and yield instructions: stepped by the engine loop once a frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly IEnumerator Routine;
		readonly MonoBehaviour owner;
		object waitingOn;
		int stepFrame = -1;
		internal bool Done { get; private set; }

		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			Routine = routine;
			this.owner = owner;
		}

		internal bool Stop()
		{
			Done = true;
			return true;
		}

		internal bool WaitsForEndOfFrame => waitingOn is WaitForEndOfFrame;

		// Moves the routine on when what it waits for is over; returns false once it has ended.
		internal bool Step(bool fromLoop = false)
		{
			if (Done)
				return false;
			if (fromLoop && stepFrame == Time.frameCount)
				return true;
			stepFrame = Time.frameCount;
			if (!Ready())
				return true;
			bool more;
			try
			{
				more = Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, owner);
				more = false;
			}
			if (!more)
			{
				Done = true;
				return false;
			}
			waitingOn = Routine.Current;
			if (waitingOn is WaitForSeconds w)
				w.Until = Time.time + w.Seconds;
			if (waitingOn is WaitForSecondsRealtime r)
				r.Until = Time.realtimeSinceStartup + r.waitTime;
			if (waitingOn is IEnumerator nested && !(waitingOn is CustomYieldInstruction))
				waitingOn = owner.StartCoroutine(nested);
			return true;
		}

		bool Ready()
		{
			switch (waitingOn)
			{
				case null:
					return true;
				case WaitForSeconds w:
					return Time.time >= w.Until;
				case WaitForSecondsRealtime r:
					return Time.realtimeSinceStartup >= r.Until;
				case CustomYieldInstruction c:
					return !c.keepWaiting;
				case Coroutine c:
					return c.Done;
				case AsyncOperation op:
					return op.isDone;
				default:
					return true;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		internal float Until;
		public WaitForSeconds(float seconds) => Seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		internal float Until;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) => waitTime = time;
		public override bool keepWaiting => Time.realtimeSinceStartup < Until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool isDone => done;
		public float progress => done ? 1f : 0f;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			done = true;
			completed?.Invoke(this);
		}
	}
}
