// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners
// (AddListener, RemoveListener, RemoveAllListeners, Invoke). There are no persistent (inspector) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// Listeners are called in the order they were added; a listener added or removed during Invoke
	// takes effect from the next Invoke. An exception thrown by a listener goes to the caller, as in Unity.
	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			if (call != null)
				listeners.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			int i = listeners.LastIndexOf(call);
			if (i >= 0)
				listeners.RemoveAt(i);
		}

		protected Delegate[] Calls() => listeners.ToArray();

		public void RemoveAllListeners() => listeners.Clear();

		public override string ToString() => base.ToString() + " " + GetType().FullName;
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);

		public void Invoke()
		{
			foreach (UnityAction call in Calls())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls())
				call(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in Calls())
				call(arg0, arg1);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (UnityAction<T0, T1, T2> call in Calls())
				call(arg0, arg1, arg2);
		}
	}
}
