/*
 * Creates one recast navigation graph per settings object and caches it, and removes every A*
 * graph whenever the scene changes. GetGraphAsync returns a cached graph at once. Otherwise it
 * waits frame by frame for an active A* instance, for up to about two seconds of frame time. It
 * then builds the graph through the factory, caches it before awaiting its first update, and
 * returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Pathfinding;
using Plugins.GalreVik.Scenes;
using Systems.ExitPaths.Adapter;
using Systems.ExitPaths.Graphs;
using UniRx;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Controller
{
  [UsedImplicitly]
  public class RecastGraphController : IGraphController, IDisposable
  {
    private readonly AstarPathDecorator astarPath;
    private readonly RecastNavigationGraph.Factory graphFactory;
    private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
    private readonly Dictionary<NavigationGraphSettings, INavigationGraphAsync> graphs = new Dictionary<NavigationGraphSettings, INavigationGraphAsync>();

    [Inject]
    public RecastGraphController(RecastNavigationGraph.Factory graphFactory, AstarPathDecorator astarPath, SceneSystem sceneSystem)
    {
      this.graphFactory = graphFactory;
      this.astarPath = astarPath;

      sceneSystem.OnSceneChanged.Subscribe(_ => { RemoveAllGraphs(); })
        .AddTo(compositeDisposable);
    }

    private void RemoveAllGraphs()
    {
      if (!HasGraphs())
        return;

      foreach (var graph in GraphsAsEnumerable())
      {
        astarPath.Data.RemoveGraph(graph);
      }

      // Clearing the cache makes later requests build fresh graphs for the new scene.
      graphs.Clear();
    }

    private IEnumerable<NavGraph> GraphsAsEnumerable()
    {
      // Copied to an array so removing graphs does not alter the sequence being enumerated.
      return astarPath.Graphs.Where(g => g != null).ToArray();
    }

    private bool HasGraphs()
    {
      return astarPath?.Graphs != null && astarPath.Graphs.Length > 0;
    }

    public async UniTask<INavigationGraphAsync> GetGraphAsync(NavigationGraphSettings settings)
    {
      // Settings are the key, so a repeated request returns the cached graph, even one whose first
      // update is still running, because it was stored before the await.
      if (graphs.ContainsKey(settings))
        return graphs[settings];

      UnityEngine.Debug.Log("GetGraphAsync");

      var maxTimeToWaitForInitialization = 2.0f;
      var currentWaitingTime = 0.0f;
      while (AstarPath.active == null && currentWaitingTime < maxTimeToWaitForInitialization)
      {
        UnityEngine.Debug.Log("Wait one frame");
        await Observable.NextFrame();
        // Time accumulates from frame deltas; at 60 frames per second the limit is reached after
        // about 120 frames.
        currentWaitingTime += Time.deltaTime;
      }

      // Reaching the limit without an active instance fails the request with an exception, and
      // nothing is cached.
      if (AstarPath.active == null)
        throw new InvalidOperationException("Unable to initialize AstarPath");

      var graph = graphFactory.Create(settings);
      graphs[settings] = graph;
      await graph.UpdateAsync();
      return graph;
    }

    public void Dispose()
    {
      compositeDisposable?.Dispose();
    }
  }
}
