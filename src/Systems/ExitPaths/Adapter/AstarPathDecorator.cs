/*
 * Wraps an A* pathfinding component behind virtual members, so callers can scan graphs, queue
 * bounded updates, read graph data and start paths through one overridable type instead of the
 * AstarPath component itself.
 */
using System.Collections.Generic;
using Pathfinding;
using Zenject;
using UnityEngine;

namespace Systems.ExitPaths.Adapter
{
  public class AstarPathDecorator
  {
    private readonly AstarPath astarPath;
    
    /// <summary>
    /// Leaves astarPath null, so the instance-backed members only work when a subclass overrides
    /// them.
    /// </summary>
    public AstarPathDecorator() {}

    [Inject]
    public AstarPathDecorator(AstarPath astarPath)
    {
      this.astarPath = astarPath;
    }
    
    public virtual IEnumerable<Progress> ScanAsync(NavGraph graphToScan) => astarPath.ScanAsync(graphToScan);
    public virtual void UpdateGraphs(Bounds bounds) => astarPath.UpdateGraphs(bounds);
    public virtual bool IsAnyGraphUpdateInProgress => astarPath.IsAnyGraphUpdateInProgress;
    public virtual bool IsAnyGraphUpdateQueued => astarPath.IsAnyGraphUpdateQueued;
    public virtual GameObject GameObject => astarPath.gameObject;
    public virtual AstarData Data => astarPath.data;
    public virtual NavGraph[] Graphs => astarPath.graphs;
    /// <summary>
    /// StartPath and ABPathConstruct call statics and never touch the wrapped instance.
    /// </summary>
    public virtual void StartPath(Path p) => AstarPath.StartPath(p);
    public virtual ABPath ABPathConstruct(Vector3 start, Vector3 end, OnPathDelegate callback = null) => ABPath.Construct(start, end, callback);
    /// <summary>
    /// Sets one bit per graph index in the path's graph mask. For example, index 2 gives mask 4
    /// (binary 100), which limits the path's node search to that graph alone.
    /// </summary>
    public virtual void AssignToGraph(Path p, NavGraph graph) => p.nnConstraint.graphMask = (GraphMask)(1 << (int)graph.graphIndex);
  }
}
