// Stand-in for UnityEngine.MonoBehaviour: Unity's messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy) found by reflection and called by the engine loop, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, startPending;
		internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

		internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (messageCache.TryGetValue((type, message), out var m))
				return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
					break;
			}
			messageCache[(type, message)] = m;
			return m;
		}

		internal void Message(string message, object value = null)
		{
			MethodInfo m = FindMessage(GetType(), message);
			object result;
			if (m == null)
			{
				var withArg = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (withArg == null || withArg.GetParameters().Length != 1)
					return;
				result = Call(withArg, new[] { value });
			}
			else
				result = Call(m, null);
			if (result is IEnumerator routine)
				StartCoroutine(routine);
		}

		object Call(MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, this);
				return null;
			}
		}

		internal override void Created()
		{
			Live.Add(this);
			if (gameObject.activeInHierarchy)
				Activate();
		}

		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				Message("Awake");
			}
			if (enabled && !isDestroyed && gameObject.activeInHierarchy)
			{
				Message("OnEnable");
				if (!started)
					startPending = true;
			}
		}

		internal override void HierarchyActivated(bool nowActive)
		{
			if (nowActive)
				Activate();
			else if (enabled)
				Deactivate();
		}

		void Deactivate()
		{
			Message("OnDisable");
			Coroutines.Clear();
		}

		internal override void EnabledChanged(bool nowEnabled)
		{
			if (nowEnabled)
				Activate();
			else
				Message("OnDisable");
		}

		internal override void Destroying(bool wasActive)
		{
			if (wasActive && enabled)
				Message("OnDisable");
			if (awoken)
				Message("OnDestroy");
			Coroutines.Clear();
			Live.Remove(this);
		}

		internal void RunStart()
		{
			startPending = false;
			started = true;
			Message("Start");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(routine, this);
			Coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
				Coroutines.Remove(routine);
			}
		}

		public void StopCoroutine(IEnumerator routine) => Coroutines.RemoveAll(c => c.Routine == routine && c.Stop());

		public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Message(methodName);
		}
	}
}
