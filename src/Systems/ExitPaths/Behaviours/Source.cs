/*
 * Scene component that registers itself with Sources when injected and leaves on destroy. It
 * carries a capacity of at least one, a merge-node flag and its position.
 */
using JetBrains.Annotations;
using Systems.ExitPaths.Data;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.Behaviours
{
  public class Source : MonoBehaviour, ITransform
  {
    [SerializeField]
    private int capacity = 1;

    private Sources sources;

    public bool IsMergeNode { get; private set; }

    [Inject]
    [UsedImplicitly]
    private void Inject(Sources sourceSys)
    {
      // Clamps the serialized value; for example, an inspector value of 0 or -4 becomes 1.
      SetSourceCapacity(Mathf.Max(1, capacity));
      sources = sourceSys;
      sources.Add(this);
    }

    public void FlagAsMergeNode(bool value)
    {
      IsMergeNode = value;
    }

    public void SetSourceCapacity(int newCapacity)
    {
      capacity = newCapacity;
    }

    public int Capacity()
    {
      // SetSourceCapacity accepts any value, so reads repair anything below 1 to 1.
      if (capacity < 1)
        SetSourceCapacity(1);

      return capacity;
    }

    private void OnDestroy()
    {
      sources?.Remove(this);
    }

    public Vector3 GetPosition()
    {
      return transform.position;
    }
  }
}
