/*
 * Contract for a scene that reports whether it is loaded, returns its Scene, and loads or unloads
 * asynchronously through observables.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Plugins.GalreVik.Scenes
{
    public interface ILoadableScene
    {
        bool IsLoaded();

        IObservable<Scene> LoadScene();

        IObservable<AsyncOperation> UnloadScene();

        Scene GetScene();
    }
}
