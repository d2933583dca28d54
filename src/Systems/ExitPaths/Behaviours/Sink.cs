/*
 * Scene component that adds itself to the Sinks collection when injected, can be removed and
 * re-added with DeactivateSink and ActivateSink, and is removed when destroyed. It holds maximum
 * and current person counts set by callers and reports its transform position.
 */
using JetBrains.Annotations;
using Systems.ExitPaths.Data;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Behaviours
{
  public class Sink : MonoBehaviour, ITransform
  {
    private Sinks sinks;
    public int PersonCountMax { get; private set; }
    public int PersonCountCurr { get; private set; }

    [Inject]
    [UsedImplicitly]
    private void Inject(Sinks sinkSys)
    {
      sinks = sinkSys;
      sinks.Add(this);
    }

    public void DeactivateSink()
    {
      sinks.Remove(this);
    }

    public void ActivateSink()
    {
      sinks.Add(this);
    }

    private void OnDestroy()
    {
      // The null-conditional covers an object destroyed before injection ever assigned sinks.
      sinks?.Remove(this);
    }

    public void SetPersonCountMax(int value)
    {
      PersonCountMax = value;
    }

    public void SetPersonCountCurr(int value)
    {
      PersonCountCurr = value;
    }

    public Vector3 GetPosition()
    {
      return transform.position;
    }
  }
}
