/*
 * Wraps an ISourceSinkSearch and runs it only when both the source and the sink lie close enough
 * to the navigation graph; otherwise Dispatch returns ExitPath.None without searching. Closeness
 * is the distance from each endpoint to the clamped position of its nearest graph node, read from
 * the search's graph. Log compiles to nothing unless DEBUG_REQUEST is defined.
 */
using System.Diagnostics;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Systems.ExitPaths.Graphs;
using Systems.ExitPaths.Paths;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Data
{
    public class Request
    {
        /// <summary>
        /// Upper limit, in world units, on an endpoint's distance to its nearest graph node.
        /// </summary>
        private const float AllowedDistanceToGraph = 1f;
        public readonly ISourceSinkSearch Search;

        [UsedImplicitly]
        public class Factory : PlaceholderFactory<ISourceSinkSearch, Request>
        {
        }

        [UsedImplicitly]
        public Request()
        {
        }

        [Inject]
        public Request(ISourceSinkSearch search)
        {
            Search = search;
        }

        public async UniTask<ExitPath> Dispatch()
        {
            var from = Search.GetSource();
            var to = Search.GetSink();

            // Example: source 0.5 and sink 1.2 units from their nearest nodes; the sink check
            // fails, so no search runs.
            if (!WithinAllowedDistance(from, to))
                return ExitPath.None;

            return await Search.Execute();
        }

        private bool WithinAllowedDistance(Component source, Component sink)
        {
            // Unity's overloaded equality also treats destroyed components as null, so destroyed
            // endpoints fail the check.
            if (source == null || sink == null)
                return false;

            return WithinAllowedDistance(source.transform.position) && WithinAllowedDistance(sink.transform.position);
        }

        private bool WithinAllowedDistance(Vector3 position)
        {
            return DistanceToGraph(position) <= AllowedDistanceToGraph;
        }

        private float DistanceToGraph(Vector3 position)
        {
            return Vector3.Distance(GetNearestNodePosition(position), position);
        }

        private Vector3 GetNearestNodePosition(Vector3 position)
        {
            if(Search.GetGraph() != null)
                return Search.GetGraph().GetNearestNodePosition(position);
                
            // With no graph, distance is measured to the world origin, so only endpoints within
            // one unit of the origin pass.
            return Vector3.zero;
        }

        [Conditional("DEBUG_REQUEST")]
        private static void Log(string msg)
        {
        }
    }
}
