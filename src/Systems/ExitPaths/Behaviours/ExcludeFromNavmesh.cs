/*
 * Empty marker component with no data or behaviour of its own.
 */
using UnityEngine;

namespace Systems.ExitPaths.Behaviours
{
  public class ExcludeFromNavmesh : MonoBehaviour
  {
  }
}
