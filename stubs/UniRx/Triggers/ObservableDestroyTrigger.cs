// Stand-in for UniRx.Triggers' ObservableDestroyTrigger, written for AddTo(component/gameObject): a hidden
// component that disposes what was added to it when its GameObject is destroyed. (The project imports
// UniRx.Triggers in one file; this is the only trigger it needs.)
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	[DisallowMultipleComponent]
	public sealed class ObservableDestroyTrigger : MonoBehaviour
	{
		// readonly and NonSerialized: Instantiate must give a clone its own, empty list.
		[NonSerialized] readonly CompositeDisposable disposables = new CompositeDisposable();
		[NonSerialized] bool watching;

		public bool IsDestroyed => disposables.IsDisposed;

		public void Add(IDisposable disposable)
		{
			disposables.Add(disposable);
			// A component of an inactive GameObject never gets OnDestroy; watch it from the loop instead.
			if (!watching && !gameObject.activeInHierarchy)
			{
				watching = true;
				EngineLoop.EveryFrame(() =>
				{
					if (disposables.IsDisposed)
						return false;
					if (this == null)
					{
						disposables.Dispose();
						return false;
					}
					return true;
				});
			}
		}

		void OnDestroy() => disposables.Dispose();
	}
}
