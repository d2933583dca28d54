/*
 * Scenes are loaded and unloaded through observables. The extensions start all of them together
 * and give back one combined observable.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    ///     Interface to load / unload scenes.
    /// </summary>
    public interface ILoadableScene
    {
        IObservable<Scene> LoadScene();

        IObservable<AsyncOperation> UnloadScene();
    }

    public static class Extensions
    {
        public static IObservable<Scene[]> LoadAll(this IEnumerable<ILoadableScene> scenes)
        {
            // WhenAll waits for every scene observable. The immediate Subscribe starts all the
            // loads, even if the caller never subscribes.
            var operation = scenes.Select(s => s.LoadScene())
                                  .WhenAll()
                                  .Share();
            operation.Subscribe();

            return operation;
        }

        public static IObservable<Unit> UnloadAll(this IEnumerable<ILoadableScene> scenes)
        {
            var operation = scenes.Select(s => s.UnloadScene())
                                  .WhenAll()
                                  .Share();
            operation.Subscribe();

            // The AsyncOperation values are dropped, so callers are told only that all unloads
            // have finished.
            return operation.AsSingleUnitObservable();
        }
    }
}
