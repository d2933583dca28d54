using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Controller.Repositories.Prefabs
{
    public interface IPrefabProvider
    {
        /// <summary>
        /// Load multiple prefabs with a single downloadhandler with a download progress callback
        /// </summary>
        /// <remarks>
        /// load prefabs by an array of keys. A keys can be an adress, or a label
        /// Using a DownloadProgress callback it is possible to update the loading progress in force atlas. There is some performance overhead involved.
        /// </remarks>
        UniTask<IList<GameObject>> LoadPrefabs(IList<string> keys,
            Action<AsyncOperationHandle<GameObject>> callback = null);

        /// <summary>
        /// Load multiple prefabs with a single downloadhandler with a download progress callback
        /// </summary>
        /// <remarks>
        /// load prefabs by a single keys. A key can be an adress, or a label
        /// Using a DownloadProgress callback it is possible to update the loading progress in force atlas. There is some performance overhead involved.
        /// </remarks>
        UniTask<IList<GameObject>> LoadPrefabs(string key,
            Action<AsyncOperationHandle<GameObject>> callback = null);

        /// <summary>
        /// Loads a GameObject prefab and caches it from a given key
        /// </summary>
        /// <remarks>
        /// Will load a single addressable prefab, and cache it in gamObject cache for later
        /// use.
        /// </remarks>
        UniTask<GameObject> LoadPrefab(string key);
    }
}
