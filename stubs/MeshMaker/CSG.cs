// Stand-in for the Mesh Maker asset's CSG (MeshMakerNamespace.CSG): a boolean of two objects' meshes. This stand-in
// works per triangle: Subtraction keeps the target's triangles whose centre lies outside the brush's bounds,
// Intersection keeps those inside. The result is a new object with the target's pose and a MeshFilter/MeshRenderer.
using System.Collections.Generic;
using UnityEngine;

namespace MeshMakerNamespace
{
	public class CSG
	{
		public enum Operation { Subtraction, Union, Intersection }

		public static float EPSILON = 1e-5f;
		public GameObject Brush;
		public GameObject Target;
		public Operation OperationType;
		public bool useCustomMaterial;
		public bool keepSubmeshes;

		public GameObject PerformCSG()
		{
			var source = Target?.GetComponent<MeshFilter>()?.sharedMesh;
			var brush = Brush?.GetComponent<Renderer>()?.bounds ?? Brush?.GetComponent<Collider>()?.bounds;
			if (source == null || brush == null)
				return null;
			var box = brush.Value;
			box.Expand(EPSILON);
			var verts = source.vertices;
			var tris = source.triangles;
			var kept = new List<int>();
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				var centre = Target.transform.TransformPoint((verts[tris[i]] + verts[tris[i + 1]] + verts[tris[i + 2]]) / 3f);
				if (box.Contains(centre) == (OperationType == Operation.Intersection) || OperationType == Operation.Union)
					kept.AddRange(new[] { tris[i], tris[i + 1], tris[i + 2] });
			}
			var result = new GameObject(Target.name);
			result.transform.SetParent(Target.transform.parent, false);
			result.transform.localPosition = Target.transform.localPosition;
			result.transform.localRotation = Target.transform.localRotation;
			result.transform.localScale = Target.transform.localScale;
			var mesh = new Mesh { vertices = verts, uv = source.uv, triangles = kept.ToArray() };
			mesh.RecalculateNormals();
			result.AddComponent<MeshFilter>().sharedMesh = mesh;
			var renderer = result.AddComponent<MeshRenderer>();
			var targetRenderer = Target.GetComponent<Renderer>();
			if (targetRenderer != null)
				renderer.sharedMaterials = targetRenderer.sharedMaterials;
			return result;
		}
	}
}
