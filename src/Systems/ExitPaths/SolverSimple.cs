/*
 * Computes exit paths from sources to sinks in repeated rounds and publishes the result of each
 * round. StartSolve fires OnNewCalc, whose subscriptions reset the merger and all merge nodes,
 * then starts SolveAsync. SolveAsync groups sources by capacity, requests paths on a graph sized
 * for each capacity, and filters, post-processes, length-checks, sorts and merges the results.
 * Each round emits a Solution on OnCompleted. The sources queued or discarded by the merger then
 * become the next round's input, until none remain or 500 rounds have run. Merge-node paths
 * dropped by the length check are reported on OnPathRemoved.
 */
using Systems.ExitPaths.Behaviours;
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Systems.ExitPaths.Controller;
using Cysharp.Threading.Tasks;
using System.Diagnostics;
using JetBrains.Annotations;
using Systems.ExitPaths.Data;
using Systems.ExitPaths.Graphs;
using Systems.ExitPaths.Paths;
using Systems.ExitPaths.PostProcessing;
using UniRx;
using Debug = UnityEngine.Debug;

namespace Systems.ExitPaths
{
    public class SolverSimple: IDisposable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        private readonly Subject<bool> onNewCalc = new Subject<bool>();
        private readonly Subject<Solution> onCompleted = new Subject<Solution>();
        private readonly Subject<ExitPath> onPathRemoved = new Subject<ExitPath>();

        public IObservable<bool> OnNewCalc => onNewCalc.AsObservable();
        public IObservable<Solution> OnCompleted => onCompleted.AsObservable();
        public IObservable<ExitPath> OnPathRemoved => onPathRemoved.AsObservable();

        private readonly IGraphController graphs;
        private readonly Sinks sinks;
        private readonly GraphRequester.Factory graphRequesterFactory;
        private readonly PostProcessor postProcessor;
        private readonly MergerSimple merger;

        /// <summary>
        /// Every path accepted in any round since the last StartSolve; it is cleared at the start
        /// of each solve.
        /// </summary>
        private readonly List<ExitPath> exitPathsOverall = new List<ExitPath>();
        private Solution solution;

        private Sources Sources { get; }
        private MergeNodes MergeNodes { get; }
        /// <summary>
        /// Round counter for the current solve; SolveAsync stops once it exceeds 500.
        /// </summary>
        private int iteration = 0;

        [UsedImplicitly]
        public SolverSimple() { }

        [Inject]
        public SolverSimple(
            IGraphController graphs,
            PostProcessor postProcessor,
            MergerSimple merger,
            Sinks sinks,
            Sources sources,
            GraphRequester.Factory graphRequesterFactory,
            MergeNodes mergeNodes)
        {
            this.graphs = graphs;
            this.sinks = sinks;
            this.graphRequesterFactory = graphRequesterFactory;
            this.postProcessor = postProcessor;
            this.merger = merger;
            MergeNodes = mergeNodes;
            Sources = sources;

            // Each new calculation resets the merger and all merge nodes, so no merge state
            // carries over from an earlier solve.
            onNewCalc.Subscribe(_ =>
            {
                merger.Clear();
            }).AddTo(compositeDisposable);

            onNewCalc.Subscribe(_ =>
            {
                MergeNodes.ClearAll();
            }).AddTo(compositeDisposable);
        }

        public void StartSolve()
        {
            // Firing this first makes the reset subscriptions run before any new path is computed.
            onNewCalc.OnNext(false);
            exitPathsOverall.Clear();
            iteration = 0;
            // This call is not awaited. SolveAsync is async void, so it returns at its first
            // pending await and results arrive through OnCompleted.
            SolveAsync(Sources.All);
        }

        private async void SolveAsync(IEnumerable<Source> allSources)
        {

            // Without an active A* instance the solve is skipped and no Solution is emitted.
            if (AstarPath.active == null) { UnityEngine.Debug.Log("A*PP not ready"); return; }

            List<Source> sources = allSources.ToList();

            do
            {
                // We need to group the sources since the solver can only handle one capacity at a time.
                Dictionary<int, List<Source>> gSources = new Dictionary<int, List<Source>>();
                // Builds one list per distinct capacity, e.g. capacities 2, 2, 4 give {2: [a, b],
                // 4: [c]}; later sources with a capacity already seen are skipped.
                foreach (Source source in sources)
                {
                    if (gSources.Keys.Contains(source.Capacity())) continue;

                    List<Source> ss = sources.Where(s => s.Capacity() == source.Capacity()).ToList();
                    gSources.Add(source.Capacity(), ss);
                }

                List<ExitPath> results = new List<ExitPath>();
                List<Source> resolvedSources = new List<Source>();
                foreach (int key in gSources.Keys)
                {
                    // Each capacity maps to a radius, and the graph is fetched for that radius, so
                    // each group is searched on a graph matching its size.
                    float radius = CapacityRadiusLookup.GetRadiusForCapacity(key);
                    INavigationGraphAsync graph = await graphs.GetGraphAsync(new NavigationGraphSettings(radius));
                    var requestedSources = gSources[key];
                    // Every source in the group is requested to every sink, and all requests are
                    // awaited together.
                    ExitPath[] paths = await WhenAllRequestsCompletedAsync(RequestSourcesToAllSinks(graph, requestedSources));

                    // This is the same list object held in gSources, not a copy. Removing the
                    // source of every path that has a search leaves only sources with no such
                    // path, and those are collected in resolvedSources.
                    var solvedSources = requestedSources;
                    foreach (var path in paths)
                    {
                        if (path.Search != null)
                        {
                            solvedSources.Remove(path.Search.GetSource());
                        }
                    }
                    resolvedSources.AddRange(solvedSources);
                    foreach (var path in paths)
                    {
                        // Skips paths already present, so the same ExitPath is not counted twice
                        // across groups.
                        if (!results.Contains(path))
                        {
                            results.Add(path);
                        }
                    }
                }
                UnityEngine.Debug.Log("So viele results: " + results.Count);

                // Keeps only existing, successfully completed paths, then the single shortest path
                // per source.
                ExitPath[] unprocessed = GetShortest(GetSuccessful(GetCompleted(results.ToArray()))).ToArray();
                IEnumerable<ExitPath> postProcessedResults = PostProcess(unprocessed);
                IEnumerable<ExitPath> validPaths = GetLengthValidPaths(postProcessedResults); // get valid paths by relative testing. Necessary for emergency exits.
                // Sorted by ascending distance before merging, so the merger receives shorter
                // paths first.
                ExitPath[]  processed = validPaths.OrderBy(m => m.PathResult.Dist).ToArray();
                IEnumerable<ExitPath> merges = Merge(processed);
                ExitPath[] merged = merges as ExitPath[] ?? merges.ToArray();
                solution = new Solution(merged, sources);

                // Merge nodes whose sources are in resolvedSources get both input paths marked
                // invalid before this round's paths are marked valid.
                SetInvalid(resolvedSources);

                foreach (ExitPath path in merged)
                {
                    Source source = path.Search.GetSource();
                    path.SetValidity(true);
                    exitPathsOverall.Add(path);

                    // A path starting at a merge node becomes that node's output.
                    if (source.IsMergeNode)
                    {
                        MergeNodes.Get(source).SetOutput(path);
                    }
                }
                onCompleted.OnNext(solution);
                // The next round's sources are the merge nodes queued by the merger plus the
                // sources it discarded; an empty list ends the loop.
                List<Source> nextSources = merger.MergeNodesInQueue().Select(node => node.Source).ToList();
                foreach (Source source in merger.DiscardedSources)
                {
                    nextSources.Add(source);
                }
                iteration++;
                // Safety cap: after 500 rounds the loop stops with an error log, even if sources
                // remain.
                if (iteration > 500)
                {
                    UnityEngine.Debug.LogError("Failed to solve pathfinding problem over 500 iterations. Aborted.");
                    break;
                }
                if (nextSources.Count > 0)
                {
                    sources = nextSources;
                    continue;
                }
                break;
            }
            while (sources.Any());

        }

        /// <summary>
        /// Drops paths that fail LengthValid with a tolerance of 40 and reports dropped merge-node
        /// paths on OnPathRemoved. It iterates over an array copy, so removing from the list during
        /// the loop is allowed.
        /// </summary>
        private IEnumerable<ExitPath> GetLengthValidPaths(IEnumerable<ExitPath> results)
        {
            List<ExitPath> validResults = results.ToList();
            foreach (ExitPath path in validResults.ToArray())
            {
                if (!LengthValid(path, 40f))
                {
                    validResults.Remove(path);
                    if (path.Search.GetSource().IsMergeNode)
                    {
                        onPathRemoved.OnNext(path);
                    }
                }
            }
            return validResults;
        }

        /// <summary>
        /// For a merge node, its own distance plus each input path's distance must stay within
        /// tolerance: dist 15 with PathA 20 and PathB 30 gives 45 &gt; 40 and fails. Any other path
        /// must be strictly shorter than tolerance.
        /// </summary>
        private bool LengthValid(ExitPath path, float tolerance)
        {
            if (path.Search.GetSource().IsMergeNode)
            {
                float dist = path.PathResult.Dist;
                float distA = MergeNodes.Get(path.Search.GetSource()).PathA.PathResult.Dist;
                float distB = MergeNodes.Get(path.Search.GetSource()).PathB.PathResult.Dist;
                if (distA + dist > tolerance || distB + dist > tolerance)
                {
                    return false;
                }

                return true;
            }

            return path.PathResult.Dist < tolerance;

        }

        /// <summary>
        /// A fresh requester is created for the given graph, pairing every source with every sink.
        /// </summary>
        private Requests RequestSourcesToAllSinks(INavigationGraphAsync graph, IEnumerable<Source> sources)
        {
            return graphRequesterFactory
                .Create(graph)
                .RequestAllSourceToAllSinks(sources, sinks.All);
        }
        
        /// <summary>
        /// Flattens the per-source request collections, dispatches each request and awaits all of
        /// them; the result order follows enumeration order.
        /// </summary>
        private static async UniTask<ExitPath[]> WhenAllRequestsCompletedAsync(Requests requests)
        {
            return await UniTask.WhenAll(requests
                .All
                .SelectMany(sourceSink => sourceSink.Value)
                .Select(request => request.Value.Dispatch()));
        }

        private static IEnumerable<ExitPath> GetCompleted(IEnumerable<ExitPath> results)
        {
            return results.Where(r => r.Exists);
        }

        /// <summary>
        /// Keeps the first path seen per source and replaces it only with a strictly shorter one,
        /// so on a tie the earlier path stays.
        /// </summary>
        private static IEnumerable<ExitPath> GetShortest(IEnumerable<ExitPath> results)
        {
            Dictionary<Source, ExitPath> paths = new Dictionary<Source, ExitPath>();
            foreach (ExitPath path in GetSuccessful(results))
            {
                Source source = path.Search.GetSource();
                if (!paths.ContainsKey(source))
                {
                    paths[source] = path;
                }
                else if (paths[source].PathResult.Dist > path.PathResult.Dist)
                {
                    paths[source] = path;
                }
            }

            return paths.Values;
        }

        private static IEnumerable<ExitPath> GetSuccessful(IEnumerable<ExitPath> results)
        {
            return results.Where(r => r.Exists && r.PathResult.CompletedSuccessfully);
        }

        /// <summary>
        /// Non-merge sources are ignored.
        /// </summary>
        private void SetInvalid(IEnumerable<Source> sources)
        {
            foreach (Source source in sources as Source[] ?? sources.ToArray())
            {
                if (source.IsMergeNode)
                {
                    MergeNodes.Get(source).PathA.SetValidity(false);
                    MergeNodes.Get(source).PathB.SetValidity(false);
                }
            }
        }

        /// <summary>
        /// Lazy: Process runs only when the sequence is enumerated, which happens in
        /// GetLengthValidPaths.
        /// </summary>
        private IEnumerable<ExitPath> PostProcess(IEnumerable<ExitPath> unprocessed)
        {
            return unprocessed.Select(path => postProcessor.Process(path));
        }

        private IEnumerable<ExitPath> Merge(IEnumerable<ExitPath> candidates)
        {
            return merger.CheckForMerges(candidates);
        }

        /// <summary>
        /// Changes a setting on the post-processor, which takes effect in the next round's
        /// post-processing.
        /// </summary>
        public void UseFunnel(bool useFunnel)
        {
            postProcessor.Funnel = useFunnel;
        }

        public void UseSmooth(bool useSmooth)
        {
            postProcessor.Smooth = useSmooth;
        }

        [Conditional("DEBUG_SOLVERSIMPLE")]
        private static void Log(string msg)
        {
        }

        /// <summary>
        /// Disposes the two onNewCalc subscriptions.
        /// </summary>
        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
