using System.Collections.Generic;
using System.Linq;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Data;
using Zenject;

namespace Systems.ExitPaths.Visualization
{
    // Marks the sources that a solution leaves without a path (none within reach of an exit).
    public class PathIcons
    {
        private readonly SourceIcon.Pool pool;
        private readonly Dictionary<Source, SourceIcon> icons = new Dictionary<Source, SourceIcon>();

        [Inject]
        public PathIcons(SourceIcon.Pool pool)
        {
            this.pool = pool;
        }

        public void Show(Solution solution)
        {
            List<Source> solved = solution.Paths.Select(p => p.Source).ToList();
            foreach (Source source in solution.AllSources.Where(s => !solved.Contains(s) && !icons.ContainsKey(s)))
            {
                SourceIcon icon = pool.Spawn();
                icon.AnchorAt(source.transform);
                icons[source] = icon;
            }
        }

        public void Clear()
        {
            foreach (SourceIcon icon in icons.Values)
                pool.Despawn(icon);
            icons.Clear();
        }
    }
}
