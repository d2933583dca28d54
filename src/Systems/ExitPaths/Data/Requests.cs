/*
 * Stores requests keyed first by Source and then by Sink, so each source and sink pair holds at
 * most one Request.
 */
using System.Collections.Generic;
using Systems.ExitPaths.Behaviours;

namespace Systems.ExitPaths.Data
{
    public class Requests
    {
        public readonly Dictionary<Source, Dictionary<Sink, Request>> All = 
            new Dictionary<Source, Dictionary<Sink, Request>>();
    }
}
