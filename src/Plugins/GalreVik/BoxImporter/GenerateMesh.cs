using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.ProBuilder;
using UnityEngine.ProBuilder.MeshOperations;

namespace Plugins.GalreVik.BoxImporter
{
    public class GenerateMesh : MonoBehaviour
    {
        private static bool IsPolygonCounterClockwise([NotNull] Vector2[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            return SignedPolygonArea(points) < 0.0f;
        }

        private static float SignedPolygonArea(Vector2[] points)
        {
            var n = points.Length;
            var tmp = new Vector2[n + 1];
            points.CopyTo(tmp, 0);
            tmp[n] = points[0];
            var A = 0.0f;
            for (var i = 0; i < n; i++) {
                A += ((tmp[i + 1].x - tmp[i].x) * (tmp[i + 1].y + tmp[i].y)) / 2.0f;
            }
            return A;
        }

        public static GameObject NewMesh2DProBuilder(List<Vector3> vertices, string meshName)
        {
            var newFloor = new GameObject(meshName);
            if (newFloor == null || vertices.Count <= 0)
            {
                return null;
            }
            var pm = newFloor.gameObject.AddComponent<ProBuilderMesh>();
            pm.CreateShapeFromPolygon(vertices, 1f, false);
            newFloor.transform.tag = "item";
            newFloor.AddComponent<MeshCollider>();
            newFloor.transform.localScale = new Vector3(newFloor.transform.localScale.x, 0.01f, newFloor.transform.localScale.z);
            return newFloor;
        }

        //Returns a new 2D polygon when providing a list of Vertices
        //This function assumes that the input list has a counter-clockwise winding order (viewed from above)
        public static GameObject NewMesh2D(List<Vector3> vertices, string meshName)
        {
            if (vertices.Count <= 2)
            {
                return null;
            }

            //Duplicate the list to avoid unwanted operations on original list. E.g. winding & appending
            var verticesCopy = new List<Vector3>(vertices);

            var newFloor = new GameObject();
            newFloor.transform.name = meshName;

            //The triangulator needs a counter-clockwise winding
            var points2d = new Vector2[vertices.Count];
            for (var i = 0; i < vertices.Count; i++)
            {
                points2d[i] = new Vector2(vertices[i].x, vertices[i].z);
            }

            if (!IsPolygonCounterClockwise(points2d))
            {
                Array.Reverse(points2d);
                Vector3[] arr = verticesCopy.ToArray();
                Array.Reverse(arr);
                verticesCopy.Clear();
                verticesCopy.AddRange(arr);
            }

            //Triangulate to create "Triangles" array of mesh
            //Texture rendering
            var tri = new Triangulator(points2d);
            var indices = tri.Triangulate();

            //Add a copy of every vertice with a 0.5 lower height to create the visible walls of the plane
            var vertices3d = new List<Vector3>();
            vertices3d.AddRange(verticesCopy);
            vertices3d.AddRange(verticesCopy.Select(v => new Vector3(v.x, v.y - 0.5f, v.z)));

            List<int> triangleList = new List<int>();
            triangleList.AddRange(indices);


            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                int idx1 = i;
                int idx2 = i + 1;
                int idx3 = i + 2;

                int idx1dupe = indices[idx1] + verticesCopy.Count;
                int idx2dupe = indices[idx2] + verticesCopy.Count;
                int idx3dupe = indices[idx3] + verticesCopy.Count;

                //Remember the winding is clockwise
                triangleList.Add(idx1dupe);
                triangleList.Add(idx3dupe);
                triangleList.Add(idx2dupe);
            }

            for (int i = 0; i < verticesCopy.Count; i++)
            {
                int idx1 = i;
                int idx2 = (i + 1) % verticesCopy.Count; //A modulo of the count to wrap around to zero for the last item
                int idx3 = i + verticesCopy.Count;
                int idx4 = idx3 + 1;

                //Wrap around if its on the end
                if (idx4 == vertices3d.Count)
                {
                    idx4 = verticesCopy.Count;
                }

                //1st side of the triangle - Make sure all are counter-clockwise when looking at THAT specific point
                triangleList.Add(idx1);
                triangleList.Add(idx2);
                triangleList.Add(idx3);

                //2nd side of the triangle - Make sure all are counter-clockwise when looking at THAT specific point
                triangleList.Add(idx3);
                triangleList.Add(idx2);
                triangleList.Add(idx4);
            }

            var mesh = new Mesh();
            mesh.vertices = vertices3d.ToArray();
            mesh.triangles = triangleList.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            //2D uv maps on surface
            var uvs = new Vector2[mesh.vertices.Length];
            for (var i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(vertices3d[i].x, vertices3d[i].z);
            }

            mesh.uv = uvs;

            newFloor.AddComponent(typeof(MeshRenderer));
            var filter = newFloor.AddComponent(typeof(MeshFilter)) as MeshFilter;
            if (filter != null)
            {
                filter.mesh = mesh;
            }

            newFloor.AddComponent<MeshCollider>();

            return newFloor;
        }
    }
}
