// Stand-in for UniRx's MainThreadDispatcher, written from the project's calls: StartCoroutine(IEnumerator)
// runs a Unity coroutine on a hidden host object; StartUpdateMicroCoroutine(IEnumerator) steps an IEnumerator
// once a frame on the engine loop.
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public static class MainThreadDispatcher
	{
		sealed class Host : MonoBehaviour
		{
		}

		static Host host;

		static Host Instance
		{
			get
			{
				if (host == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					go.hideFlags = HideFlags.HideAndDontSave;
					Object.DontDestroyOnLoad(go);
					host = go.AddComponent<Host>();
				}
				return host;
			}
		}

		public static Coroutine StartCoroutine(IEnumerator routine) => Instance.StartCoroutine(routine);

		public static void StartUpdateMicroCoroutine(IEnumerator routine) => MicroCoroutine.Start(routine);
	}
}
