/*
 * Loads GameObject prefabs through Addressables and hands each load operation to the injected
 * loading-progress system. The list overload keeps a per-instance cache keyed by address, loads
 * only the keys it lacks, awaits them together and stores the results. The label overload loads
 * every matching asset without caching, and the single-key overload returns one prefab or null.
 */
using System.Collections.Generic;
using System.Linq;
using Controller.Repositories.Prefabs;
using Cysharp.Threading.Tasks;
using Infrastructure.LoadingBar;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Zenject;

namespace Frameworks.Prefabs
{
    /// <summary>
    /// Provides for prefabs via Addressables
    /// </summary>
    public class AddressablePrefabProvider : IPrefabProvider
    {
        readonly ILoadingProgressSystem loadingProgressSystem = default;
        /// <summary>
        /// Maps an address key to the prefab it last loaded. Only the list overload of LoadPrefabs
        /// fills it, and nothing here clears it.
        /// </summary>
        readonly Dictionary<string, GameObject> cache = new();

        /// <summary>
        /// Build with Loading Progress State
        /// </summary>
        /// <param name="loadingProgressSystem"></param>
        [Inject]
        public AddressablePrefabProvider(ILoadingProgressSystem loadingProgressSystem)
        {
            this.loadingProgressSystem = loadingProgressSystem;
            Debug.Log($"Initialized AddressablePrefabProvider. LoadingSystem:{loadingProgressSystem}");
        }

        /// <summary>
        /// Loads the prefabs with the given keys.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <param name="callback">The callback.</param>
        /// <returns></returns>
        public async UniTask<IList<GameObject>> LoadPrefabs(IList<string> keys, System.Action<AsyncOperationHandle<GameObject>> callback = null)
        {
            var loaded = new List<GameObject>();
            var toLoad = new List<string>();

            foreach (var key in keys)
            {
                // A key whose cached object compares equal to null, such as a destroyed Unity
                // object, falls through and is loaded again.
                if (cache.TryGetValue(key, out var cachedGo))
                {
                    if (cachedGo != null)
                    {
                        loaded.Add(cachedGo);
                        continue;
                    }
                }
                toLoad.Add(key);
            }

            // Keyed by address, so a duplicate uncached key starts two loads but keeps only the
            // later operation here.
            var loadOps = new Dictionary<string, UniTask<GameObject>>();
            {
                try
                {
                    foreach (var key in toLoad)
                    {
                        var op = Addressables.LoadAssetAsync<GameObject>(key);
                        loadingProgressSystem.Enqueue(op);
                        loadOps[key] = op.ToUniTask();
                    }

                    await UniTask.WhenAll(loadOps.Values);
                }
                catch (InvalidKeyException ex)
                {
                    Debug.LogError($"Encountered an invalid key exception:{ex.Message}\r\n{ex.StackTrace}");
                    // An invalid key aborts the whole batch. It returns an empty list, dropping
                    // any cached prefabs already collected.
                    return new List<GameObject>();
                }
            }


            // New results are appended after the cached ones, so output follows cache status
            // rather than key order: keys [a, b] with only b cached yield [b, a].
            foreach (var loadOp in loadOps)
            {
                var go = await loadOp.Value;
                // A null result is logged and skipped, leaving the key uncached and the returned
                // list shorter than keys.
                if (go == null)
                {
                    Debug.LogError($"Failed to load {loadOp.Key}");
                    continue;
                }

                loaded.Add(go);
                cache[loadOp.Key] = go;
            }
            return loaded.ToList();
        }

        /// <summary>
        /// Loads the prefabs (async ver.)
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="callback">The callback.</param>
        /// <returns>Collected List of GameObject</returns>
        public async UniTask<IList<GameObject>> LoadPrefabs(string key, System.Action<AsyncOperationHandle<GameObject>> callback = null)
        {
            try
            {
                // Each asset matching key is wrapped in an already-completed handle before
                // callback gets it, so callers receive one handle per asset.
                var asyncPrefabLoader = Addressables.LoadAssetsAsync<GameObject>(key, go => callback?.Invoke(Addressables.ResourceManager.CreateCompletedOperation(go, string.Empty)));
                loadingProgressSystem.Enqueue(asyncPrefabLoader);
                return (await asyncPrefabLoader.Task).Where(a => a != null).ToList();
            }
            catch (InvalidKeyException ex)
            {
                Debug.LogError($"Unable to load prefab (key invalid:{key}):{ex.Message}\r\n{ex.StackTrace}");
                return new List<GameObject>();
            }
        }

        /// <summary>
        /// Loads the prefab(async ver.)
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public async UniTask<GameObject> LoadPrefab(string key)
        {
            try
            {
                var asyncPrefabLoader = Addressables.LoadAssetAsync<GameObject>(key);
                loadingProgressSystem.Enqueue(asyncPrefabLoader);
                return await asyncPrefabLoader.ToUniTask();
            }
            catch (System.Exception ex)
            {
                // Every exception, not only an invalid key, ends here, and the method returns
                // null.
                Debug.LogError($"Unable to load prefab (key invalid:{key}):{ex.Message}\r\n{ex.StackTrace}");
                return null;
            }
        }
        
    }
}
