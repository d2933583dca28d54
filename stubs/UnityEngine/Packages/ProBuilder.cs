// Stand-in for the ProBuilder package (UnityEngine.ProBuilder, UnityEngine.ProBuilder.MeshOperations):
// ProBuilderMesh.CreateShapeFromPolygon builds a real mesh: the polygon triangulated (ear clipping) and extruded
// along its normal (up for a level polygon), with side walls, into the object's MeshFilter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.ProBuilder
{
	public enum Status { Success = 0, Failure = 1, Canceled = 2, NoChange = 3 }

	public sealed class ActionResult
	{
		public ActionResult(Status status, string notification)
		{
			this.status = status;
			this.notification = notification;
		}

		public Status status { get; }
		public string notification { get; }
		public static ActionResult Success => new ActionResult(Status.Success, "");
		public static implicit operator bool(ActionResult res) => res != null && res.status == Status.Success;
	}

	[DisallowMultipleComponent]
	[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
	public sealed class ProBuilderMesh : MonoBehaviour
	{
		List<Vector3> points = new List<Vector3>();

		public IList<Vector3> positions { get => points.AsReadOnly(); set => points = value == null ? new List<Vector3>() : new List<Vector3>(value); }
		public int vertexCount => filter?.sharedMesh?.vertexCount ?? 0;
		public int faceCount { get; internal set; }

		MeshFilter filter => GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();

		public void Refresh() { }
		public void Clear()
		{
			points.Clear();
			filter.sharedMesh = new Mesh();
		}

		internal void SetMesh(Mesh mesh, IList<Vector3> polygon, int faces)
		{
			points = new List<Vector3>(polygon);
			faceCount = faces;
			mesh.name = "pb_Mesh" + GetInstanceID();
			filter.sharedMesh = mesh;
			var collider = GetComponent<MeshCollider>();
			if (collider != null)
				collider.sharedMesh = mesh;
		}
	}
}

namespace UnityEngine.ProBuilder.MeshOperations
{
	public static class AppendElements
	{
		public static ActionResult CreateShapeFromPolygon(this ProBuilderMesh mesh, IList<Vector3> points, float extrude, bool flipNormals) =>
			CreateShapeFromPolygon(mesh, points, extrude, flipNormals, null);

		public static ActionResult CreateShapeFromPolygon(this ProBuilderMesh mesh, IList<Vector3> points, float extrude, bool flipNormals, IList<IList<Vector3>> holePoints)
		{
			if (mesh == null)
				throw new ArgumentNullException(nameof(mesh));
			if (points == null || points.Count < 3)
			{
				mesh.Clear();
				return new ActionResult(Status.NoChange, "Too Few Unique Points Selected");
			}
			var poly = points.ToList();

			// Newell's normal of the polygon; a level polygon faces up unless flipNormals.
			var normal = Vector3.zero;
			for (int i = 0; i < poly.Count; i++)
			{
				Vector3 a = poly[i], b = poly[(i + 1) % poly.Count];
				normal.x += (a.y - b.y) * (a.z + b.z);
				normal.y += (a.z - b.z) * (a.x + b.x);
				normal.z += (a.x - b.x) * (a.y + b.y);
			}
			if (normal.sqrMagnitude < 1e-12f)
				return new ActionResult(Status.Failure, "Points are colinear");
			normal = normal.normalized;
			if (Math.Abs(normal.y) > 0.5f && normal.y < 0f)
				normal = -normal;
			if (flipNormals)
				normal = -normal;

			// a basis of the polygon's plane with Cross(u, v) == normal
			var u = Vector3.Cross(normal, Math.Abs(normal.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
			var v = Vector3.Cross(normal, u);
			if (Vector3.Dot(Vector3.Cross(u, v), normal) < 0f)
				v = -v;
			var flat = poly.Select(p => new Vector2(Vector3.Dot(p, u), Vector3.Dot(p, v))).ToList();
			var capTris = Triangulate(flat);
			if (capTris == null)
				return new ActionResult(Status.Failure, "Failed triangulating points");

			var verts = new List<Vector3>();
			var uvs = new List<Vector2>();
			var tris = new List<int>();
			int faces = 0;

			void Face(IList<Vector3> faceVerts, IList<int> faceTris, Vector3 facing)
			{
				int start = verts.Count;
				verts.AddRange(faceVerts);
				foreach (var p in faceVerts)
					uvs.Add(new Vector2(Vector3.Dot(p, u), Vector3.Dot(p, v)));
				for (int i = 0; i + 2 < faceTris.Count; i += 3)
				{
					int a = faceTris[i], b = faceTris[i + 1], c = faceTris[i + 2];
					var n = Vector3.Cross(faceVerts[b] - faceVerts[a], faceVerts[c] - faceVerts[a]);
					if (Vector3.Dot(n, facing) < 0f)
					{
						int t = b; b = c; c = t;
					}
					tris.Add(start + a);
					tris.Add(start + b);
					tris.Add(start + c);
				}
				faces++;
			}

			var offset = normal * extrude;
			if (Math.Abs(extrude) < 1e-6f)
				Face(poly, capTris, normal);
			else
			{
				var top = poly.Select(p => p + offset).ToList();
				Face(top, capTris, extrude > 0f ? normal : -normal);
				Face(poly, capTris, extrude > 0f ? -normal : normal);
				var center = poly.Aggregate(Vector3.zero, (s, p) => s + p) / poly.Count;
				for (int i = 0; i < poly.Count; i++)
				{
					int j = (i + 1) % poly.Count;
					var quad = new[] { poly[i], poly[j], top[j], top[i] };
					var edge = poly[j] - poly[i];
					var outward = Vector3.Cross(edge, normal);
					if (Vector3.Dot(outward, (poly[i] + poly[j]) * 0.5f - center) < 0f)
						outward = -outward;
					Face(quad, new[] { 0, 1, 2, 0, 2, 3 }, outward);
				}
			}

			var m = new Mesh();
			m.vertices = verts.ToArray();
			m.uv = uvs.ToArray();
			m.triangles = tris.ToArray();
			m.RecalculateNormals();
			m.RecalculateBounds();
			mesh.SetMesh(m, poly, faces);
			return ActionResult.Success;
		}

		// Ear clipping of a simple polygon; indices into the given points, counter-clockwise. Null when it fails.
		static List<int> Triangulate(List<Vector2> pts)
		{
			int n = pts.Count;
			var idx = Enumerable.Range(0, n).ToList();
			float area = 0f;
			for (int i = 0; i < n; i++)
			{
				Vector2 a = pts[i], b = pts[(i + 1) % n];
				area += a.x * b.y - b.x * a.y;
			}
			if (Math.Abs(area) < 1e-12f)
				return null;
			if (area < 0f)
				idx.Reverse();
			var result = new List<int>();
			int guard = 0;
			while (idx.Count > 3 && guard++ < n * n)
			{
				bool clipped = false;
				for (int i = 0; i < idx.Count; i++)
				{
					int ia = idx[(i + idx.Count - 1) % idx.Count], ib = idx[i], ic = idx[(i + 1) % idx.Count];
					Vector2 a = pts[ia], b = pts[ib], c = pts[ic];
					if (Cross(a, b, c) <= 1e-12f)
						continue;
					bool inside = false;
					foreach (int k in idx)
						if (k != ia && k != ib && k != ic && InTriangle(pts[k], a, b, c))
						{
							inside = true;
							break;
						}
					if (inside)
						continue;
					result.AddRange(new[] { ia, ib, ic });
					idx.RemoveAt(i);
					clipped = true;
					break;
				}
				if (!clipped)
				{
					// degenerate rest: close it as a fan
					for (int i = 1; i + 1 < idx.Count; i++)
						result.AddRange(new[] { idx[0], idx[i], idx[i + 1] });
					return result;
				}
			}
			if (idx.Count == 3)
				result.AddRange(idx);
			return result;
		}

		static float Cross(Vector2 a, Vector2 b, Vector2 c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);

		static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c) =>
			Cross(a, b, p) >= 0f && Cross(b, c, p) >= 0f && Cross(c, a, p) >= 0f;
	}
}
