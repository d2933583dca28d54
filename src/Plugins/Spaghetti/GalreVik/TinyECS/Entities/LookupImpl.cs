/*
 * Walks from a transform up through its parents and returns the T component of the first
 * registered entity that has one, so the nearest such ancestor wins.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Entities
{
    public static class Lookup
    {
        public static bool TryGetComponentFromTransformOrAnyParent<T>(Transform transform, ref Entity entity, ref T component)
        {
            while (transform != null)
            {
                // entity is overwritten on every step, so after a false result it holds whatever
                // the root transform's lookup wrote.
                if (Lookup<Transform>.TryGetEntity(transform, out entity))
                {
                    if (Component<T>.TryGetComponent(entity, ref component))
                    {
                        return true;
                    }
                }

                transform = transform.parent;
            }

            return false;
        }
    }
}
