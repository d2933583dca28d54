using Pathfinding;
using UnityEngine;

namespace Systems.ExitPaths.RecastGraphTileUpdater
{
  // Beside AstarPath, one for each graph: updates the graph in the areas that items changed.
  public class RecastTileUpdateHandler : MonoBehaviour
  {
    private RecastGraph graph;

    public void SetGraph(RecastGraph recastGraph)
    {
      graph = recastGraph;
    }

    private void OnEnable()
    {
      RecastTileUpdate.OnNeedUpdates += ScheduleUpdate;
    }

    private void OnDisable()
    {
      RecastTileUpdate.OnNeedUpdates -= ScheduleUpdate;
    }

    public void ScheduleUpdate(Bounds bounds)
    {
      if (graph != null && AstarPath.active != null)
        AstarPath.active.UpdateGraphs(bounds);
    }
  }
}
