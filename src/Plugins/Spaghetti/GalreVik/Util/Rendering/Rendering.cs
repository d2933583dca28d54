/*
 * Builds a simple quad mesh at runtime and turns off light probe use on a hierarchy's renderers.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.Util.Rendering
{
    public static class Primitives
    {
        /// <summary>
        /// Creates a runtime plane object with the given width and height.
        /// </summary>
        public static GameObject CreatePlane(float width, float height)
        {


            // The new object gets a MeshRenderer but no material, so the caller has to assign one.
            var go = new GameObject("Plane");
            var meshFilter = go.AddComponent<MeshFilter>();
            var renderer = go.AddComponent<MeshRenderer>();


            // Vertices go around the rectangle from the origin corner to (width, height) in the XY
            // plane at z 0. Each UV maps a vertex to the matching texture corner, and triangles
            // 0-1-2 and 0-2-3 share the diagonal.
            var mesh = new Mesh();
            mesh.name = "Plane";

            // Add vertices
            mesh.vertices = new[]
            {
                new Vector3(0, 0, 0),
                new Vector3(width, 0, 0),
                new Vector3(width, height, 0),
                new Vector3(0, height, 0)
            };

            // Add UVs
            mesh.uv = new[]
            {
                new Vector2(0, 0), new Vector2(1, 0),
                new Vector2(1, 1), new Vector2(0, 1)
            };

            // Add triangles
            mesh.triangles = new[]
            {
                0, 1, 2,
                0, 2, 3
            };

            if (meshFilter != null)
            {
                meshFilter.mesh = mesh;
            }

            // Zero width or height produces degenerate triangles.
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            return go;
        }
    }

    public static class RendererUtil
    {
        public static void SetLightProbeUsageToUseProxyVolume(GameObject go)
        {
        }

        public static void SetReflectionProbeUsageBlendProbesAndSkybox(GameObject go)
        {
        }

        public static void SetReflectionProbeUsageSimple(GameObject go)
        {
        }

        public static void SetProbeUsageToBlendProbes(GameObject go)
        {
        }

        public static void SetProbeUsageToOff(GameObject go)
        {
            // GetComponentsInChildren without arguments skips inactive objects, so renderers under
            // inactive children keep their setting.
            var renderers = go.GetComponentsInChildren<Renderer>();
            foreach (var rend in renderers)
            {
                rend.lightProbeUsage = LightProbeUsage.Off;
            }
        }
    }
}
