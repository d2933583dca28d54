/*
 * Loads and unloads one Addressables scene named by a SceneReference, and finds the Room placed
 * inside it. LoadScene starts Addressables.LoadSceneAsync with the reference's key and registers
 * the handle with the loading progress system. UnloadScene calls lifecycleManager.DestroyAll and
 * then starts SceneManager.UnloadSceneAsync. Every loaded-state check looks the scene up by
 * SceneReference.SceneName, so that name must match the scene the key loads. GetRoom works only
 * once the scene is loaded, and it caches the room it finds.
 */
using System;
using System.Linq;
using Main.Galmeno.AddressableAssetSystem;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.UI.Loading;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using Manager;
using Zenject;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    ///     Class makes it possible to load scenes that are tagged as an addressable asset.
    /// </summary>
    public class AddressableScene : ILoadableScene, IRoomScene
    {
        /// <summary>
        /// Supplies Key for loading, SceneName for every SceneManager lookup, and DisplayName and
        /// Uuid for identification.
        /// </summary>
        public readonly SceneReference SceneReference;
        private readonly LoadSceneMode loadSceneMode;
        private readonly LoadingProgressSystem loadingProgressSystem;
        private readonly LifecycleManager lifecycleManager;
        /// <summary>
        /// Stays null until a GetRoom call finds a Room; after that, GetRoom returns it without
        /// searching again.
        /// </summary>
        private Room room;

        [Inject]
        private AddressableScene
        (
            SceneReference sceneReference,
            LoadSceneMode loadSceneMode,
            LoadingProgressSystem loadingProgressSystem,
            LifecycleManager lifecycleManager
        )
        {
            this.SceneReference = sceneReference;
            this.loadSceneMode = loadSceneMode;
            this.loadingProgressSystem = loadingProgressSystem;
            this.lifecycleManager = lifecycleManager;
        }

        public IObservable<UnityEngine.SceneManagement.Scene> LoadScene()
        {
            if (SceneReference == null)
            {
                throw new InvalidOperationException("Missing sceneReference: null");
            }

            // A scene that is already loaded is not loaded a second time, and the observable
            // completes without emitting a Scene.
            if (SceneManager.GetSceneByName(SceneReference.SceneName).isLoaded)
            {
                return Observable.Empty<UnityEngine.SceneManagement.Scene>();
            }

            try // #4726 Missing Primary Key Exception
            {
                AsyncOperationHandle<SceneInstance> loadHandle = Addressables.LoadSceneAsync(SceneReference.Key, loadSceneMode);
                loadingProgressSystem.Enqueue(loadHandle);

                // Last waits for the handle to finish and emits only once. Select then swaps the
                // SceneInstance for the Scene found by name.
                var operation = loadHandle.ToObservable()
                                          .Last()
                                          .Select(x => SceneManager.GetSceneByName(SceneReference.SceneName))
                                          .Share();

                // This subscription starts the load even if the caller never subscribes. Share
                // lets callers who subscribe while it runs join that same run instead of starting
                // another.
                operation.Subscribe();

                return operation;
            }
            catch (InvalidKeyException e)
            {
                throw e;
            }
        }

        public IObservable<AsyncOperation> UnloadScene()
        {
            if (SceneReference == null)
            {
                throw new InvalidOperationException("Missing sceneReference: null");
            }

            Scene scene = SceneManager.GetSceneByName(SceneReference.SceneName);

            if (!scene.isLoaded)
            {
                return Observable.Empty<AsyncOperation>();
            }

            // DestroyAll is reached only when the scene is loaded, and it runs before the unload
            // begins.
            lifecycleManager.DestroyAll();

            var operation = SceneManager.UnloadSceneAsync(scene)
                                        .AsObservable()
                                        .Last()
                                        .Share();

            operation.Subscribe();

            return operation;
        }

        public Scene GetScene()
        {
            var scene = SceneManager.GetSceneByName(SceneReference.SceneName);

            if (!scene.isLoaded)
            {
                throw new InvalidOperationException("Scene " + SceneReference.SceneName + " is not loaded");
            }

            if (!scene.IsValid())
            {
                throw new InvalidOperationException("Scene " + SceneReference.SceneName + " is not valid");
            }

            return scene;
        }

        public bool IsLoaded()
        {
            return SceneManager.GetSceneByName(SceneReference.SceneName).isLoaded;
        }

        /// <summary>
        /// Zenject factory: the SceneReference and LoadSceneMode are passed at Create time, and the
        /// other constructor arguments come from the container.
        /// </summary>
        public class Factory : PlaceholderFactory<SceneReference, LoadSceneMode, AddressableScene>
        {
        }

        #region IScene

        public Room GetRoom()
        {
            if (room != null)
            {
                return room;
            }

            // Takes each root object's first Room in its children and keeps the first non-null
            // one. If no root holds a Room, this returns null and the next call searches again.
            room = GetScene().GetRootGameObjects().Select(x => x.GetComponentInChildren<Room>()).FirstOrDefault(r => r != null);

            if (room)
            {
                room.Identifier = SceneReference.SceneName;
            }

            return room;
        }

        /// <summary>
        /// Releases only a room that an earlier GetRoom call found.
        /// </summary>
        public void DestroyRoom()
        {
            if (room != null)
            {
                Addressables.ReleaseInstance(room.gameObject);
            }
        }

        public string GetDisplayName()
        {
            return SceneReference.DisplayName;
        }

        public string GetIdentifier()
        {
            // This is the Uuid, while the room's Identifier is set to SceneName.
            return SceneReference.Uuid;
        }

        #endregion
    }
}
