/*
 * Pairs one Source with one Sink and runs a PathSearcher query between their transform positions.
 * Execute reads those positions when it runs, so moving either object before the call changes the
 * query. The result is wrapped in an ExitPath that keeps a reference to this search, and Solution
 * later reads the source from it. Log compiles away unless DEBUG_ABPATHSEARCH is defined.
 */
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Paths;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Graphs
{
    public class SourceSink
    {
        public SourceSink(Source source, Sink sink)
        {
            Source = source;
            Sink = sink;
        }

        public Source Source { get; }
        public Sink Sink { get; }
    }

    public class SourceSinkSearch : ISourceSinkSearch
    {
        [UsedImplicitly]
        public class Factory : PlaceholderFactory<PathSearcher, SourceSink, SourceSinkSearch> { }
        
        private readonly PathSearcher pathSearcher;
        private readonly SourceSink sourceSink;

        [UsedImplicitly]
        public SourceSinkSearch()
        {
        }
        
        [Inject]
        public SourceSinkSearch(PathSearcher pathSearcher, SourceSink search)
        {
            this.pathSearcher = pathSearcher;
            sourceSink = search;
        }

        public INavigationGraphAsync GetGraph() => pathSearcher.GetGraph();
        public Source GetSource() => sourceSink.Source;
        public Sink GetSink() => sourceSink.Sink;

        public async UniTask<ExitPath> Execute()
        {
            // Reads both positions at the moment Execute is called, not at construction.
            var pathResult = await pathSearcher.GetPathAsync(From(), To());
            return new ExitPath(this, pathResult);
        }

        private Vector3 From() => GetSource().transform.position;
        private Vector3 To() => GetSink().transform.position;

        [System.Diagnostics.Conditional("DEBUG_ABPATHSEARCH")]
        private static void Log(string msg)
        {
        }
    }
}
