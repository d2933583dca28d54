/*
 * Minimal abstraction that exposes only a position as a Vector3.
 */
using UnityEngine;

namespace Systems.ExitPaths.Behaviours
{
    public interface ITransform
    {
        Vector3 GetPosition();
    }
}
