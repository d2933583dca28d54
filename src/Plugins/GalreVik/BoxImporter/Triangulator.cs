using System.Collections.Generic;
using UnityEngine;

namespace Plugins.GalreVik.BoxImporter
{
    /// <summary>
    /// Splits a simple polygon into triangles by ear clipping. The triangles wind clockwise (Unity's front face, seen from above).
    /// </summary>
    public class Triangulator
    {
        private readonly Vector2[] points;

        public Triangulator(Vector2[] points)
        {
            this.points = points;
        }

        public int[] Triangulate()
        {
            var result = new List<int>();
            var ring = new List<int>();
            for (var i = 0; i < points.Length; i++)
            {
                ring.Add(i);
            }
            if (Area() < 0)
            {
                ring.Reverse();
            }
            var guard = ring.Count * ring.Count;
            for (var i = 0; ring.Count > 2 && guard-- > 0; i++)
            {
                int p = ring[(i + ring.Count - 1) % ring.Count], v = ring[i % ring.Count], n = ring[(i + 1) % ring.Count];
                if (!IsEar(p, v, n, ring))
                {
                    continue;
                }
                result.Add(n);
                result.Add(v);
                result.Add(p);
                ring.Remove(v);
                i = -1;
            }
            return result.ToArray();
        }

        private float Area()
        {
            var a = 0f;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                a += points[j].x * points[i].y - points[i].x * points[j].y;
            }
            return a / 2f;
        }

        private static float Cross(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        private bool IsEar(int p, int v, int n, List<int> ring)
        {
            Vector2 a = points[p], b = points[v], c = points[n];
            if (Cross(a, b, c) <= Mathf.Epsilon)
            {
                return false;
            }
            foreach (var k in ring)
            {
                if (k != p && k != v && k != n && Cross(a, b, points[k]) >= 0 && Cross(b, c, points[k]) >= 0 && Cross(c, a, points[k]) >= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
