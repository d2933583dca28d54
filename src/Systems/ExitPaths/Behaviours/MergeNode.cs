/*
 * Joins two exit paths at the last node of path A. It places a new GameObject there holding a
 * Source flagged as a merge node, with the combined capacity of both inputs' sources. It watches
 * both inputs' Valid flags. When either one turns false, it invalidates the output given through
 * SetOutput and both inputs, and adds any merge-node sources that fed them to the merger's
 * discarded list. It then removes itself from the merge node collection. Dispose stops both
 * watches.
 */
using System;
using System.Linq;
using Systems.ExitPaths.Data;
using Systems.ExitPaths.Paths;
using Systems.ExitPaths.PostProcessing;
using UniRx;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Behaviours
{
  public class MergeNode : IDisposable
  {
    public readonly Source Source;
    public readonly GameObject ContainerGo;
    public readonly ExitPath PathA;
    public readonly ExitPath PathB;

    private readonly MergeNodes mergeNodes;
    private readonly MergerSimple merger;
    private static int idCounter = 0;
    /// <summary>
    /// Each instance takes the next value of the shared static counter, which keeps GameObject
    /// names distinct: MergeNode.0, MergeNode.1 and so on.
    /// </summary>
    private readonly int ID = idCounter++;

    private ExitPath Output { get; set; }

    private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

    [Inject]
    public MergeNode(ExitPath pathA, ExitPath pathB, MergerSimple merger)
    {
      ContainerGo = new GameObject($"MergeNode.{ID}");
      ContainerGo.transform.position = pathA.Nodes.Last();
      Source = ContainerGo.AddComponent<Source>();
      Source.FlagAsMergeNode(true);
      // For example, input sources with capacities 3 and 2 give this node a capacity of 5.
      Source.SetSourceCapacity(pathA.Search.GetSource().Capacity() + pathB.Search.GetSource().Capacity());

      PathA = pathA;
      PathB = pathB;
      // Both subscriptions feed the same handler, so an invalid result from either path tears down
      // the whole merge.
      PathA.ObserveEveryValueChanged(p => p.Valid).Subscribe(SetValidity)
        .AddTo(compositeDisposable);
      PathB.ObserveEveryValueChanged(p => p.Valid).Subscribe(SetValidity)
        .AddTo(compositeDisposable);
      this.merger = merger;
      mergeNodes = merger.MergeNodes;
    }

    public void SetOutput(ExitPath newPath)
    {
      Output = newPath;
    }

    private void SetValidity(bool isValid)
    {
      // A path becoming valid again is ignored; only a loss of validity acts.
      if (isValid)
        return;

      // Output may still be unset if SetOutput was never called.
      Output?.SetValidity(false);
      ResetInputPaths();
      mergeNodes.Remove(this);
    }

    private void ResetInputPaths()
    {
      PathA.SetValidity(false);
      var sourceStart = PathA.Search.GetSource();
      if (sourceStart.IsMergeNode)
        merger.DiscardedSources.Add(sourceStart);

      PathB.SetValidity(false);
      var sourceEnd = PathB.Search.GetSource();
      if (sourceEnd.IsMergeNode)
        merger.DiscardedSources.Add(sourceEnd);
    }

    public void Dispose()
    {
      compositeDisposable?.Dispose();
    }
  }
}
