/*
 * Maps each Source to one ExitPath, keyed by the source that the path's search started from; when
 * several paths share a source, the last one wins. AllSources holds the given sequence reference
 * as passed.
 */
using System.Collections.Generic;
using System.Linq;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Paths;

namespace Systems.ExitPaths.Data
{
    public class Solution
    {
        private readonly Dictionary<Source, ExitPath> data = new Dictionary<Source, ExitPath>();

        public readonly IEnumerable<Source> AllSources;

        public IEnumerable<ExitPath> Paths => data.Values.ToList().AsReadOnly();

        public Solution(IEnumerable<ExitPath> paths, IEnumerable<Source> sources)
        {
            AllSources = sources;
            
            foreach (var path in paths)
            {
                data[path.Search.GetSource()] = path;
            }
        }
    }
}
