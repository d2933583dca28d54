// Stand-in for UniRx's AddTo, written from the project's calls: AddTo(compositeDisposable) and AddTo(this)
// on components; AddTo(component/gameObject) disposes when that GameObject is destroyed.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
		{
			if (disposable == null)
				throw new ArgumentNullException(nameof(disposable));
			if (container == null)
				throw new ArgumentNullException(nameof(container));
			container.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (disposable == null)
				throw new ArgumentNullException(nameof(disposable));
			if (gameObject == null)
			{
				// Already destroyed (or never there): nothing will outlive it.
				disposable.Dispose();
				return disposable;
			}
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>() ?? gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			if (disposable == null)
				throw new ArgumentNullException(nameof(disposable));
			if (component == null)
			{
				disposable.Dispose();
				return disposable;
			}
			return disposable.AddTo(component.gameObject);
		}
	}
}
