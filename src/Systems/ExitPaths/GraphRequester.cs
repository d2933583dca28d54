/*
 * Builds one search request per source and sink pair over an injected async navigation graph and
 * stores each in the inherited Requests table. For every pair, a new path searcher is wrapped in a
 * source-sink search and then in a request, and AddRequest files it by source and then by sink, so
 * a repeated pair replaces the earlier request. Requests pile up across calls, and
 * RequestAllSourceToAllSinks hands back that same shared table rather than a new one.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Data;
using Systems.ExitPaths.Graphs;
using Zenject;


namespace Systems.ExitPaths
{
    public class GraphRequester : Requester
    {
        private readonly INavigationGraphAsync graph;
        private readonly Request.Factory       requestFactory;
        private readonly SourceSinkSearch.Factory abSearchFactory;
        private readonly PathSearcher.Factory pathSearcherFactory;

        [Zenject.Inject]
        public GraphRequester(INavigationGraphAsync graph, Request.Factory requestFactory, SourceSinkSearch.Factory abSearchFactory, PathSearcher.Factory pathSearcherFactory)
        {
            this.graph = graph;
            this.requestFactory = requestFactory;
            this.abSearchFactory = abSearchFactory;
            this.pathSearcherFactory = pathSearcherFactory;
        }

        public void RequestToAllSinks(Source source, IEnumerable<Sink> sinks)
        {
            foreach (Sink sink in sinks)
            {
                // A fresh searcher is made for each sink instead of one being reused across the
                // loop.
                var searcher = pathSearcherFactory.Create(graph);
                var search = abSearchFactory.Create(searcher, new SourceSink(source, sink));
                 AddRequest(requestFactory.Create(search));
            }  
        }

        public Requests RequestAllSourceToAllSinks(IEnumerable<Source> sources, IEnumerable<Sink> sinks)
        {
            // The sinks are turned into an array once, so a lazy sequence is not run again for
            // each source; a value that is already an array passes straight through.
            var sinkArray = sinks as Sink[] ?? sinks.ToArray();
            foreach (Source source in sources)
            {
                RequestToAllSinks(source, sinkArray);
            }

            return Requests;
        }

        [UsedImplicitly]
        public class Factory : Factory<INavigationGraphAsync, GraphRequester>
        {
        }
    }
}
