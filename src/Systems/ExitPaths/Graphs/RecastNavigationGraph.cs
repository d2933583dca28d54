/*
 * Builds and owns an A* Pathfinding recast graph for exit-path searches. The concrete factory adds
 * a RecastGraph to the shared AstarPath data, configures it to rasterize colliders on the obstacle
 * layer, attaches a tile update handler, scans it synchronously and hands it to a container-built
 * wrapper. The wrapper rescans the graph in whole or within bounds, runs flood paths limited to
 * this graph, answers nearest-node queries and removes the graph from AstarPath data on Dispose.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Pathfinding;
using Systems.ExitPaths.Adapter;
using Systems.ExitPaths.Tracer;
using Infrastructure.Layers;
using UniRx;
using UnityEngine;
using Zenject;
using Mask = Infrastructure.Layers.Mask;

namespace Systems.ExitPaths.Graphs
{
    public class RecastNavigationGraph : INavigationGraphAsync, System.IDisposable
    {
        [UsedImplicitly]
        public class Factory : Zenject.Factory<NavigationGraphSettings, RecastNavigationGraph>
        {
        }

        [UsedImplicitly]
        public class ConcreteFactory : IFactory<NavigationGraphSettings, RecastNavigationGraph>
        {
            private readonly DiContainer container;
            private readonly AstarPathDecorator astarPath;
            /// <summary>
            /// Only colliders on this layer are rasterized into the graph.
            /// </summary>
            private static readonly Mask Obstacles = Mask.Obstacles;

            [Inject]
            private ConcreteFactory(DiContainer c, AstarPathDecorator astarPath)
            {
                container = c;
                this.astarPath = astarPath;
            }

            public RecastNavigationGraph Create(NavigationGraphSettings settings)
            {
                // AddGraph registers the graph in the shared data and gives it the graph index
                // that GetFloodTracerAsync later masks on.
                var graph = (RecastGraph) astarPath.Data.AddGraph(typeof(RecastGraph));
                
                // Turns off path logging on the active AstarPath instance when there is one.
                if (AstarPath.active != null)
                    AstarPath.active.logPathResults = PathLog.None;

                // Configuration must come before Scan, because the scan rasterizes using the mask,
                // bounds, tile size and cell size set here.
                Configure(settings, graph);
                CreateRecastTileUpdateHandler(graph);
                Scan(graph);

                return CreateRecastNavigationGraph(settings, graph);
            }

            private static void Configure(NavigationGraphSettings settings, RecastGraph graph)
            {
                SetLayer(graph);
                SetRasterization(graph);
                SetBoundsAndCenter(graph);
                SetTileSize(graph);
                SetCellSize(graph);
                SetWalkabilitySettings(settings, graph);
            }

            private static void SetLayer(RecastGraph graph)
            {
                graph.mask = (int) Obstacles;
            }

            private static void SetRasterization(RecastGraph graph)
            {
                graph.rasterizeColliders = true;
                graph.rasterizeMeshes = false;
                graph.rasterizeTerrain = false;
            }

            private static void SetBoundsAndCenter(RecastGraph graph)
            {
                // Fits the forced bounds to the scene, scales every axis by 1.1, triples the
                // height and pins the centre height to 0.01. Example: a 100×2×50 scene becomes
                // 110×6.6×55.
                graph.SnapForceBoundsToScene();

                graph.forcedBoundsSize *= 1.1f;
                graph.forcedBoundsSize = new Vector3(graph.forcedBoundsSize.x, graph.forcedBoundsSize.y * 3,
                    graph.forcedBoundsSize.z);
                graph.forcedBoundsCenter = new Vector3(graph.forcedBoundsCenter.x, 0.01f, graph.forcedBoundsCenter.z);
            }

            private static void SetTileSize(RecastGraph graph)
            {
                // Tile size is in voxels; with the 0.04 cell size, each tile spans 256 × 0.04 =
                // 10.24 world units.
                graph.editorTileSize = 256;
            }

            private static void SetCellSize(RecastGraph graph)
            {
                graph.cellSize = 0.04f;
            }

            private static void SetWalkabilitySettings(NavigationGraphSettings settings, RecastGraph graph)
            {
                // The radius has a floor of one cell size, so a zero or negative agent radius
                // still yields 0.04.
                graph.characterRadius = Mathf.Max(0.04f, settings.AgentRadius);
                graph.walkableHeight = 1f;
                graph.walkableClimb = 0.1f;
                // A zero maximum slope leaves only level surfaces walkable, and steps of up to 0.1
                // units can be climbed.
                graph.maxSlope = 0f;
            }

            private void CreateRecastTileUpdateHandler(RecastGraph graph)
            {
                // The handler goes on the AstarPath game object and is bound to this graph only.
                astarPath.GameObject.AddComponent<RecastGraphTileUpdater.RecastTileUpdateHandler>().SetGraph(graph);
            }

            private static void Scan(NavGraph graph)
            {
                graph.Scan();
            }
            
            private RecastNavigationGraph CreateRecastNavigationGraph(NavigationGraphSettings settings,
                RecastGraph graph)
            {
                // Container.Instantiate runs the injecting constructor, which fills astarPath. The
                // private graph and settings fields are set afterwards, which the nested factory
                // can do.
                RecastNavigationGraph recastGraph = container.Instantiate<RecastNavigationGraph>();
                recastGraph.graph = graph;
                recastGraph.settings = settings;
                return recastGraph;
            }
        }

        private readonly AstarPathDecorator astarPath;
        private RecastGraph graph;
        private NavigationGraphSettings settings;

        /// <summary>
        /// Instances built with this constructor have no astarPath, so Dispose returns without
        /// removing anything.
        /// </summary>
        [UsedImplicitly]
        public RecastNavigationGraph()
        {
        }

        [UsedImplicitly, Inject]
        public RecastNavigationGraph(AstarPathDecorator astarPath)
        {
            this.astarPath = astarPath;
        }

        /// <summary>
        /// Runs the enumerator-based scan as a UniRx micro-coroutine, one step per frame, and
        /// completes when the enumeration ends.
        /// </summary>
        public async UniTask UpdateAsync() => await Observable.FromMicroCoroutine(ScanCoroutine);

        private IEnumerator ScanCoroutine()
        {
            foreach (var _ in astarPath.ScanAsync(graph))
                yield return null;
        }

        /// <summary>
        /// Applies graph updates inside the bounds, waits until no update is running or queued,
        /// then rescans the whole graph synchronously.
        /// </summary>
        public async UniTask UpdateAsync(Bounds b)
        {
            await Observable.FromMicroCoroutine(() => ScanCoroutine(b));
            graph.Scan();
        }

        private IEnumerator ScanCoroutine(Bounds b)
        {
            astarPath.UpdateGraphs(b);

            while (astarPath.IsAnyGraphUpdateInProgress || astarPath.IsAnyGraphUpdateQueued)
                yield return null;
        }

        public async UniTask<FloodTracer> GetFloodTracerAsync(Vector3 to)
        {
            var completionSource = new UniTaskCompletionSource<FloodTracer>();
            var floodPath = FloodPath.Construct(to, path =>
            {
                // The path callback completes the awaited task; TrySetResult ignores any repeat
                // call.
                completionSource.TrySetResult(new FloodTracer(astarPath, (FloodPath) path));
            });
            // Sets one bit for this graph's index so the flood start snaps only to this graph;
            // index 2 gives mask 4.
            floodPath.nnConstraint.graphMask = 1 << (int) graph.graphIndex;
            
            astarPath.StartPath(floodPath);
            return await completionSource.Task;
        }

        public NavGraph GetNavGraph()
        {
            return graph;
        }

        public Vector3 GetNearestNodePosition(Vector3 position)
        {
            if(graph != null)
                return graph.GetNearest(position).clampedPosition;

            return Vector3.zero;
        }

        public NavigationGraphSettings GetSettings() => settings;

        public void Dispose()
        {
            if (astarPath == null)
                return;
            
            astarPath.Data.RemoveGraph(graph);
        }

        [System.Diagnostics.Conditional("DEBUG_RECASTNAVIGATIONGRAPH")]
        private static void Log(string msg)
        {
        }
    }
}
