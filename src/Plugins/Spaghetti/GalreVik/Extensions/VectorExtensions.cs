/*
 * Projects a Vector3 onto one coordinate plane by dropping an axis; for example, XZ turns (1, 2,
 * 3) into (1, 3).
 */
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Extensions
{
    public static class VectorExtensions
    {
        public static Vector2 XY(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }

        public static Vector2 XZ(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.z);
        }

        public static Vector2 YZ(this Vector3 vector)
        {
            return new Vector2(vector.y, vector.z);
        }
    }
}
