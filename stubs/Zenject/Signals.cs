// Stand-in for Zenject's SignalBus, SignalBusInstaller and DeclareSignal, written from the project's calls.
// Signals go by their exact type; GetStream uses System.Reactive's Subject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Zenject
{
	public class SignalBus : ILateDisposable
	{
		sealed class Subscription
		{
			public object Key;
			public Action<object> Handler;
		}

		readonly DiContainer container;
		readonly Dictionary<Type, List<Subscription>> subscriptions = new Dictionary<Type, List<Subscription>>();
		readonly Dictionary<Type, Subject<object>> streams = new Dictionary<Type, Subject<object>>();

		[Inject]
		public SignalBus(DiContainer container)
		{
			this.container = container;
		}

		public SignalBus() : this(null)
		{
		}

		public bool IsSignalDeclared<TSignal>()
		{
			return IsSignalDeclared(typeof(TSignal));
		}

		public bool IsSignalDeclared(Type signalType)
		{
			return container == null || container.IsSignalDeclared(signalType);
		}

		// ---- firing ----

		public void Fire<TSignal>()
		{
			object signal = typeof(TSignal).IsValueType || typeof(TSignal).GetConstructor(Type.EmptyTypes) != null
				? Activator.CreateInstance(typeof(TSignal))
				: null;
			FireInternal(typeof(TSignal), signal);
		}

		public void Fire<TSignal>(TSignal signal)
		{
			FireInternal(typeof(TSignal), signal);
		}

		public void Fire(object signal)
		{
			FireInternal(signal.GetType(), signal);
		}

		void FireInternal(Type signalType, object signal)
		{
			if (subscriptions.TryGetValue(signalType, out var list))
				foreach (Subscription s in list.ToArray())
					s.Handler(signal);
			if (streams.TryGetValue(signalType, out var subject))
				subject.OnNext(signal);
		}

		// ---- subscribing ----

		public IObservable<TSignal> GetStream<TSignal>()
		{
			return GetStream(typeof(TSignal)).Select(o => (TSignal)o);
		}

		public IObservable<object> GetStream(Type signalType)
		{
			if (!streams.TryGetValue(signalType, out var subject))
				streams[signalType] = subject = new Subject<object>();
			return subject;
		}

		public void Subscribe<TSignal>(Action<TSignal> callback)
		{
			Add(typeof(TSignal), callback, o => callback((TSignal)o));
		}

		public void Subscribe<TSignal>(Action callback)
		{
			Add(typeof(TSignal), callback, o => callback());
		}

		public void Subscribe(Type signalType, Action<object> callback)
		{
			Add(signalType, callback, callback);
		}

		void Add(Type signalType, object key, Action<object> handler)
		{
			if (!subscriptions.TryGetValue(signalType, out var list))
				subscriptions[signalType] = list = new List<Subscription>();
			if (list.Any(s => Equals(s.Key, key)))
				throw new ZenjectException("The same callback subscribed twice to " + TypeNames.Pretty(signalType));
			list.Add(new Subscription { Key = key, Handler = handler });
		}

		public void LateDispose()
		{
			subscriptions.Clear();
			foreach (Subject<object> subject in streams.Values)
				subject.OnCompleted();
			streams.Clear();
		}
	}

	// What DeclareSignal returns; the options change nothing here (signals always run at once).
	public class DeclareSignalBinder
	{
		public DeclareSignalBinder WithId(object identifier) => this;
		public DeclareSignalBinder CopyIntoAllSubContainers() => this;
	}

	public static class SignalBusInstaller
	{
		// Binds a SignalBus (one per container) for the signals declared there and in its parents.
		public static void Install(DiContainer container)
		{
			if (!container.HasLocalBinding(typeof(SignalBus)))
				container.BindInterfacesAndSelfTo<SignalBus>().AsSingle();
		}
	}
}
