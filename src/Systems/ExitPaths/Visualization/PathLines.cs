using System.Collections.Generic;
using System.Linq;
using Systems.ExitPaths.Paths;
using UI.Visualization.Lines;
using UnityEngine;

namespace Systems.ExitPaths.Visualization
{
    // Draws the exit paths as lines just above the floor: valid ones green, the others red.
    public class PathLines
    {
        private const float HeightAboveFloor = 0.05f;
        private readonly LineRendererFactory factory = new LineRendererFactory();
        private readonly List<LineRenderer> lines = new List<LineRenderer>();
        private int used;

        public void Draw(IEnumerable<ExitPath> paths)
        {
            foreach (ExitPath path in paths)
            {
                if (used == lines.Count)
                    lines.Add(factory.Create());
                LineRenderer line = lines[used++];
                line.gameObject.SetActive(true);
                line.positionCount = path.NodeCount;
                line.SetPositions(path.Nodes.Select(n => n + Vector3.up * HeightAboveFloor).ToArray());
                line.startColor = line.endColor = path.Valid ? Color.green : Color.red;
            }
        }

        public void Clear()
        {
            foreach (LineRenderer line in lines)
                line.gameObject.SetActive(false);
            used = 0;
        }
    }
}
