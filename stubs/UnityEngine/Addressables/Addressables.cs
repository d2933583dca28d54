// Stand-in for the Addressables package (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement): assets and
// scenes come from a registry that the player or a test fills (Addressables.Register / RegisterScene). A first load
// completes on the next frame of the engine loop (EngineLoop.Post); a load or instantiate of content that a load has
// brought in already completes at once, in the same frame, as the package does. An unknown key (or one with no asset
// of the asked type) fails the handle with an InvalidKeyException, as the package does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus { None = 0, Succeeded = 1, Failed = 2 }

	// The shared state behind the handle structs.
	internal sealed class OperationState
	{
		internal AsyncOperationStatus Status;
		internal object Result;
		internal Exception Error;
		internal bool Done;
		internal bool Released;
		internal string DebugName = "";
		internal readonly Type ResultType;
		internal event Action<OperationState> Finished;
		TaskCompletionSource<object> source;

		internal OperationState(Type resultType) => ResultType = resultType;

		internal void Succeed(object result)
		{
			Result = result;
			Status = AsyncOperationStatus.Succeeded;
			Finish();
		}

		internal void Fail(Exception error)
		{
			Error = error;
			Status = AsyncOperationStatus.Failed;
			Debug.LogError(error.Message);
			Finish();
		}

		void Finish()
		{
			Done = true;
			if (source != null)
				Settle(source);
			var handlers = Finished;
			Finished = null;
			handlers?.Invoke(this);
		}

		void Settle(TaskCompletionSource<object> s)
		{
			if (Status == AsyncOperationStatus.Succeeded)
				s.TrySetResult(Result);
			else
				s.TrySetException(Error);
		}

		internal void OnFinished(Action<OperationState> handler)
		{
			if (Done)
				handler(this);
			else
				Finished += handler;
		}

		internal void RemoveFinished(Action<OperationState> handler) => Finished -= handler;

		internal Task<object> Task
		{
			get
			{
				if (source == null)
				{
					source = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
					if (Done)
						Settle(source);
				}
				return source.Task;
			}
		}
	}

	public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
	{
		internal readonly OperationState state;
		readonly Dictionary<Action<AsyncOperationHandle<TObject>>, Action<OperationState>> wrappers;

		internal AsyncOperationHandle(OperationState state)
		{
			this.state = state;
			wrappers = new Dictionary<Action<AsyncOperationHandle<TObject>>, Action<OperationState>>();
		}

		public bool IsDone => state != null && state.Done;
		public AsyncOperationStatus Status => state?.Status ?? AsyncOperationStatus.None;
		public TObject Result => state != null && state.Result is TObject r ? r : default;
		public Exception OperationException => state?.Error;
		public bool IsValid() => state != null && !state.Released;

		public Task<TObject> Task
		{
			get
			{
				if (state == null)
					return System.Threading.Tasks.Task.FromResult(default(TObject));
				return state.Task.ContinueWith(t => t.IsFaulted ? throw t.Exception.InnerException : t.Result is TObject r ? r : default,
					System.Threading.CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
			}
		}

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add
			{
				if (state == null || value == null)
					return;
				var self = this;
				Action<OperationState> wrapper = _ => value(self);
				wrappers[value] = wrapper;
				state.OnFinished(wrapper);
			}
			remove
			{
				if (state != null && value != null && wrappers.TryGetValue(value, out var wrapper))
				{
					state.RemoveFinished(wrapper);
					wrappers.Remove(value);
				}
			}
		}

		public event Action<AsyncOperationHandle> CompletedTypeless
		{
			add
			{
				if (state == null || value == null)
					return;
				var self = (AsyncOperationHandle)this;
				state.OnFinished(_ => value(self));
			}
			remove { }
		}

		public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle.state);

		object IEnumerator.Current => Result;
		bool IEnumerator.MoveNext() => !IsDone;
		void IEnumerator.Reset() { }

		public bool Equals(AsyncOperationHandle<TObject> other) => ReferenceEquals(state, other.state);
		public override bool Equals(object obj) => obj is AsyncOperationHandle<TObject> h && Equals(h);
		public override int GetHashCode() => state?.GetHashCode() ?? 0;
	}

	public struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
	{
		internal readonly OperationState state;

		internal AsyncOperationHandle(OperationState state) => this.state = state;

		public bool IsDone => state != null && state.Done;
		public AsyncOperationStatus Status => state?.Status ?? AsyncOperationStatus.None;
		public object Result => state?.Result;
		public Exception OperationException => state?.Error;
		public bool IsValid() => state != null && !state.Released;
		public Task<object> Task => state != null ? state.Task : System.Threading.Tasks.Task.FromResult<object>(null);

		public event Action<AsyncOperationHandle> Completed
		{
			add
			{
				if (state == null || value == null)
					return;
				var self = this;
				state.OnFinished(_ => value(self));
			}
			remove { }
		}

		public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>(state);

		object IEnumerator.Current => Result;
		bool IEnumerator.MoveNext() => !IsDone;
		void IEnumerator.Reset() { }

		public bool Equals(AsyncOperationHandle other) => ReferenceEquals(state, other.state);
		public override bool Equals(object obj) => obj is AsyncOperationHandle h && Equals(h);
		public override int GetHashCode() => state?.GetHashCode() ?? 0;
	}
}

namespace UnityEngine.ResourceManagement
{
	public class ResourceManager
	{
		// A handle that has finished already: failed with the message when one is given, else with the result.
		public AsyncOperationHandle<TObject> CreateCompletedOperation<TObject>(TObject result, string errorMsg)
		{
			if (string.IsNullOrEmpty(errorMsg))
				return AddressableAssets.Addressables.Finished<TObject>(result);
			var state = new OperationState(typeof(TObject));
			state.Fail(new Exception(errorMsg));
			return new AsyncOperationHandle<TObject>(state);
		}
	}
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
	public struct SceneInstance
	{
		internal string sceneName;

		public Scene Scene => SceneManager.GetSceneByName(sceneName);
	}
}

namespace UnityEngine.AddressableAssets
{
	public class InvalidKeyException : Exception
	{
		public object Key { get; private set; }
		public Type Type { get; private set; }

		public InvalidKeyException() { }
		public InvalidKeyException(object key) : this(key, typeof(object)) { }
		public InvalidKeyException(object key, Type type) { Key = key; Type = type; }
		public InvalidKeyException(string message) : base(message) { }
		public InvalidKeyException(string message, Exception innerException) : base(message, innerException) { }

		public override string Message =>
			Key == null ? base.Message : $"No asset is registered under the key '{Key}' for the type {Type?.FullName}.";
	}

	public static class Addressables
	{
		public enum MergeMode { None = 0, UseFirst = 0, Union = 1, Intersection = 2 }

		static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
		static readonly Dictionary<string, string> scenes = new Dictionary<string, string>();
		static readonly HashSet<Object> loaded = new HashSet<Object>();

		// Registers an asset under an address or label; one key may hold several assets.
		public static void Register(string key, Object asset)
		{
			if (!assets.TryGetValue(key, out var list))
				assets[key] = list = new List<Object>();
			list.Remove(asset);
			list.Add(asset);
		}

		// Builds a blank prefab (missing art) with the given components under the inactive assets root and registers it
		// alone under the key.
		public static GameObject RegisterPrefab(string key, string name, IEnumerable<Type> components)
		{
			var prefab = new GameObject(name);
			prefab.transform.SetParent(Placeholders.Assets, false);
			foreach (var type in components)
				prefab.AddComponent(type);
			Placeholders.EmptyArrays(prefab);
			assets.Remove(key);
			Register(key, prefab);
			return prefab;
		}

		// Registers a scene's address and the name SceneManager loads it by.
		public static void RegisterScene(string key, string sceneName) => scenes[key] = sceneName;

		public static void Unregister(string key)
		{
			assets.Remove(key);
			scenes.Remove(key);
		}

		public static void Clear()
		{
			assets.Clear();
			scenes.Clear();
			loaded.Clear();
		}

		static string KeyOf(object key) => key as string ?? key?.ToString() ?? "";

		static OperationState Pending<T>(object key)
		{
			return new OperationState(typeof(T)) { DebugName = typeof(T).Name + "(" + KeyOf(key) + ")" };
		}

		// Finishes the operation on the next frame of the engine loop.
		static void Later(OperationState state, Func<object> result) => EngineLoop.Post(() => Run(state, result));

		// Finishes the operation now when the key's content of the type is loaded already, else on the next frame.
		static void Load(OperationState state, object key, Type type, Func<object> result)
		{
			var found = Find(key, type);
			if (found.Count > 0 && found.All(loaded.Contains))
				Run(state, result);
			else
				Later(state, () => { loaded.UnionWith(Find(key, type)); return result(); });
		}

		static void Run(OperationState state, Func<object> result)
		{
			object value;
			try
			{
				value = result();
			}
			catch (Exception e)
			{
				state.Fail(e);
				return;
			}
			state.Succeed(value);
		}

		static List<Object> Find(object key, Type type)
		{
			var found = new List<Object>();
			IEnumerable<string> keys = key is string s ? new[] { s } : key is IEnumerable many ? many.Cast<object>().Select(KeyOf) : new[] { KeyOf(key) };
			foreach (var k in keys)
				if (assets.TryGetValue(k, out var list))
					found.AddRange(list.Where(a => a != null && type.IsInstanceOfType(a)));
			return found;
		}

		internal static AsyncOperationHandle<T> Finished<T>(object result)
		{
			var state = new OperationState(typeof(T));
			state.Succeed(result);
			return new AsyncOperationHandle<T>(state);
		}

		public static ResourceManager ResourceManager { get; } = new ResourceManager();

		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			var state = Pending<TObject>(key);
			Load(state, key, typeof(TObject), () =>
			{
				var found = Find(key, typeof(TObject));
				if (found.Count == 0)
					throw new InvalidKeyException(key, typeof(TObject));
				return found[0];
			});
			return new AsyncOperationHandle<TObject>(state);
		}

		public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback) =>
			LoadAssetsAsync(key, callback, MergeMode.Union);

		public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback, MergeMode mode) =>
			LoadAll(key, callback, false);

		public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode) =>
			LoadAll(keys, callback, false);

		public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode, bool releaseDependenciesOnFailure) =>
			LoadAll(keys, callback, false);

		// Every asset of the type under the key(s).
		static AsyncOperationHandle<IList<TObject>> LoadAll<TObject>(object key, Action<TObject> callback, bool unused)
		{
			var state = Pending<IList<TObject>>(key);
			var t = typeof(TObject);
			Load(state, key, t, () =>
			{
				var results = Find(key, t).Cast<object>().Cast<TObject>().ToList();
				if (results.Count == 0)
					throw new InvalidKeyException(key, t);
				foreach (var r in results)
					callback?.Invoke(r);
				return (IList<TObject>)results;
			});
			return new AsyncOperationHandle<IList<TObject>>(state);
		}

		// The package releases only objects made by its InstantiateAsync, which the project does not call: any other
		// object is left untouched and the answer is false.
		public static bool ReleaseInstance(GameObject instance) => false;

		public static void Release<TObject>(TObject obj) { }

		public static void Release(AsyncOperationHandle handle)
		{
			if (handle.state != null)
				handle.state.Released = true;
		}

		public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => Release((AsyncOperationHandle)handle);

		// Loads the scene registered under the key (or a build scene of that name) through SceneManager.
		public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
		{
			var state = Pending<SceneInstance>(key);
			Later(state, () =>
			{
				var k = KeyOf(key);
				if (!scenes.TryGetValue(k, out var sceneName))
				{
					if (!SceneManager.HasScene(k))
						throw new InvalidKeyException(key, typeof(SceneInstance));
					sceneName = k;
				}
				SceneManager.LoadScene(sceneName, loadMode);
				return new SceneInstance { sceneName = sceneName };
			});
			return new AsyncOperationHandle<SceneInstance>(state);
		}

		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(SceneInstance scene, bool autoReleaseHandle = true)
		{
			var state = Pending<SceneInstance>(scene.sceneName);
			Later(state, () =>
			{
				SceneManager.UnloadScene(scene.sceneName);
				return scene;
			});
			return new AsyncOperationHandle<SceneInstance>(state);
		}

		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle<SceneInstance> handle, bool autoReleaseHandle = true) =>
			UnloadSceneAsync(handle.Result, autoReleaseHandle);
	}
}
