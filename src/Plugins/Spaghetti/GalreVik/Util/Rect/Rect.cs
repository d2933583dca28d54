/*
 * Sorts two corners per axis, so (3,1) and (1,4) give Min (1,1) and Max (3,4).
 */
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.Rect
{
    public struct RectBounds
    {
        public Vector2 Min;
        public Vector2 Max;
    
        public RectBounds(Vector2 a, Vector2 b)
        {
            Min = Vector2.Min(a, b);
            Max = Vector2.Max(a, b);
        }
    }
}
