using Pathfinding;
using UnityEngine;

namespace Systems.ExitPaths.RecastGraphTileUpdater
{
  // Beside AstarPath, one for each graph: gathers the areas that items changed and updates the graph there,
  // at most every maxThrottlingDelay seconds.
  public class RecastTileUpdateHandler : MonoBehaviour
  {
    public float maxThrottlingDelay = 0.5f;

    private RecastGraph graph;
    private Bounds dirty;
    private bool anyDirty;
    private float firstDirtyTime;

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
      if (anyDirty)
      {
        dirty.Encapsulate(bounds);
        return;
      }

      dirty = bounds;
      anyDirty = true;
      firstDirtyTime = Time.time;
    }

    private void Update()
    {
      if (!anyDirty || graph == null || AstarPath.active == null || Time.time - firstDirtyTime < maxThrottlingDelay)
        return;

      anyDirty = false;
      AstarPath.active.UpdateGraphs(dirty);
    }
  }
}
