/*
 * Keeps requests in a two-level table keyed by source and then by sink, and creates a source's
 * inner table the first time that source is seen; adding the same pair again overwrites the stored
 * request.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Data;


namespace Systems.ExitPaths
{
    public class Requester
    {
        public readonly Requests Requests = new Requests();

        public void AddRequest(Request request)
        {
            Source source = request.Search.GetSource();
            Sink        sink = request.Search.GetSink();
            if (!Requests.All.ContainsKey(source))
            {
                Requests.All[source] = new Dictionary<Sink, Request>();
            }
            Requests.All[source][sink] = request;
        }
    }
}
