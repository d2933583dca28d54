using System;
using UnityEngine;

namespace Systems.ExitPaths.RecastGraphTileUpdater
{
  // On an item that blocks the way: asks for the navigation graphs to be updated where it was and where it is
  // when it moves, turns, is scaled or goes away.
  public class RecastTileUpdate : MonoBehaviour
  {
    public static event Action<Bounds> OnNeedUpdates;

    private Bounds last;

    private void Start()
    {
      last = CurrentBounds();
      transform.hasChanged = false;
    }

    private void Update()
    {
      if (!transform.hasChanged)
        return;

      transform.hasChanged = false;
      ScheduleUpdate();
    }

    private void OnDestroy()
    {
      OnNeedUpdates?.Invoke(last);
    }

    public void ScheduleUpdate()
    {
      Bounds now = CurrentBounds();
      OnNeedUpdates?.Invoke(last);
      OnNeedUpdates?.Invoke(now);
      last = now;
    }

    private Bounds CurrentBounds()
    {
      var bounds = new Bounds(transform.position, Vector3.zero);
      foreach (Collider c in GetComponentsInChildren<Collider>())
        bounds.Encapsulate(c.bounds);
      return bounds;
    }
  }
}
