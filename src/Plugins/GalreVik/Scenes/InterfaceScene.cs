/*
 * Loads and unloads a plain Unity scene by name, always additively, so it nests next to the scenes
 * already open. LoadScene checks that the scene is in the build and registers the AsyncOperation
 * with the loading progress system. Both LoadScene and UnloadScene return shared observables that
 * they subscribe to right away, so the work starts without the caller. GetScene and IsLoaded look
 * the scene up by name again on every call.
 */
using System;
using System.Linq;
using Plugins.Spaghetti.GalreVik.UI.Loading;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using Zenject;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    ///     Class makes it possible to load interface scenes. These are regular Unity scenes nested in the main scene.
    /// </summary>
    public class InterfaceScene : ILoadableScene
    {
        public readonly string SceneName;
        private readonly LoadingProgressSystem loadingProgressSystem;

        [Inject]
        private InterfaceScene(string sceneName, LoadingProgressSystem loadingProgressSystem)
        {
            this.SceneName = sceneName;
            this.loadingProgressSystem = loadingProgressSystem;
        }

        /// <summary>
        /// This is stricter than Unity's isLoaded: a scene that is loaded and valid but has no root
        /// objects still returns false.
        /// </summary>
        public bool IsLoaded()
        {
            if (SceneName == null)
            {
                throw new InvalidOperationException("Missing sceneName: null");
            }

            Scene scene = SceneManager.GetSceneByName(SceneName);

            bool isLoaded = scene.isLoaded;
            bool isValid = scene.IsValid();
            bool rootGameObjectExists = isLoaded && isValid && scene.GetRootGameObjects().Any();

            return rootGameObjectExists;
        }

        public IObservable<Scene> LoadScene()
        {
            if (SceneName == null)
            {
                throw new InvalidOperationException("Missing sceneName: null");
            }

            // A name that is not in the build settings throws here, before any load starts.
            if (!Application.CanStreamedLevelBeLoaded(SceneName))
            {
                throw new InvalidOperationException("Scene can not be loaded:" + SceneName);
            }

            // Additive mode keeps the scenes already open, which a Single load would close.
            var operation = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
            loadingProgressSystem.Enqueue(operation);

            var observable = operation.AsAsyncOperationObservable()
                                      .Last()
                                      .Select(x => SceneManager.GetSceneByName(SceneName))
                                      .Share();
            // Starts the load at once; Share stops other subscribers from starting a second load
            // while it runs.
            observable.Subscribe();

            return observable;
        }

        public IObservable<AsyncOperation> UnloadScene()
        {
            if (SceneName == null)
            {
                throw new InvalidOperationException("Missing sceneName: null");
            }

            Scene scene = SceneManager.GetSceneByName(SceneName);

            if (!scene.isLoaded)
            {
                // A scene that is not loaded gives an empty observable that completes at once.
                return Observable.Empty<AsyncOperation>();
            }

            var operation = SceneManager.UnloadSceneAsync(scene)
                                        .AsObservable()
                                        .Share();

            operation.Subscribe();

            return operation;
        }

        public Scene GetScene()
        {
            var scene = SceneManager.GetSceneByName(SceneName);

            if (!scene.isLoaded)
            {
                throw new InvalidOperationException("Scene " + SceneName + " is not loaded");
            }

            if (!scene.IsValid())
            {
                throw new InvalidOperationException("Scene " + SceneName + " is not valid");
            }

            return scene;
        }

        [System.Diagnostics.Conditional("DEBUG_INTERFACESCENE")]
        private static void Log(string msg)
        {
        }

        /// <summary>
        /// Zenject factory: the scene name is passed at Create time.
        /// </summary>
        public class Factory : PlaceholderFactory<string, InterfaceScene>
        {
        }
    }
}
