// Stand-in for Unity's rendering types (Shader, Material, Mesh, MeshFilter, the renderers, Graphics): they keep
// their values and draw nothing. A Material keeps its properties by name, a Mesh its geometry and bounds, and a
// Renderer's bounds are the world bounds of what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum LineAlignment { View = 0, TransformZ = 1 }

	public enum GraphicsTier { Tier1 = 0, Tier2 = 1, Tier3 = 2 }

	internal static class BoundsMath
	{
		// The axis-aligned box around a local box carried through a matrix.
		internal static Bounds Transform(Bounds local, Matrix4x4 m)
		{
			Vector3 c = m.MultiplyPoint3x4(local.center), e = local.extents;
			Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0f, 0f)), ay = m.MultiplyVector(new Vector3(0f, e.y, 0f)), az = m.MultiplyVector(new Vector3(0f, 0f, e.z));
			var ext = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly List<string> propertyNames = new List<string>();
		static readonly HashSet<string> globalKeywords = new HashSet<string>();

		public int renderQueue { get; set; } = 2000;

		// Any shader name is known: each name gives one shader object.
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			if (!shaders.TryGetValue(name, out var s))
				shaders[name] = s = new Shader { name = name };
			return s;
		}

		internal static string NameOf(int id) => id >= 0 && id < propertyNames.Count ? propertyNames[id] : "";

		public static void EnableKeyword(string keyword) => globalKeywords.Add(keyword);
		public static void DisableKeyword(string keyword) => globalKeywords.Remove(keyword);
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		readonly HashSet<string> keywords = new HashSet<string>();
		int queue = -1;

		// The renderer (or other owner) for which Renderer.material made this copy.
		internal object InstanceOwner;

		// For the engine's blank placeholders (Unity has no public parameterless constructor).
		Material() : this(Shader.Find("Standard")) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			colors["_Color"] = Color.white;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public bool enableInstancing { get; set; }
		public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
		public int renderQueue { get => queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; set => queue = value; }

		public string[] shaderKeywords
		{
			get => keywords.ToArray();
			set
			{
				keywords.Clear();
				if (value != null)
					foreach (var k in value)
						keywords.Add(k);
			}
		}

		public bool HasProperty(string name) =>
			colors.ContainsKey(name) || floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name) || matrices.ContainsKey(name);

		public bool HasProperty(int nameID) => HasProperty(Shader.NameOf(nameID));

		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : vectors.TryGetValue(name, out var v) ? (Color)v : Color.clear;
		public Color GetColor(int nameID) => GetColor(Shader.NameOf(nameID));
		public void SetColor(string name, Color value) => colors[name] = value;
		public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);

		public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
		public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));
		public void SetFloat(string name, float value) => floats[name] = value;
		public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetInt(string name, int value) => SetFloat(name, value);
		public int GetInteger(string name) => GetInt(name);
		public void SetInteger(string name, int value) => SetInt(name, value);

		public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : colors.TryGetValue(name, out var c) ? (Vector4)c : Vector4.zero;
		public Vector4 GetVector(int nameID) => GetVector(Shader.NameOf(nameID));
		public void SetVector(string name, Vector4 value) => vectors[name] = value;
		public void SetVector(int nameID, Vector4 value) => SetVector(Shader.NameOf(nameID), value);

		public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
		public Texture GetTexture(int nameID) => GetTexture(Shader.NameOf(nameID));
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public void SetTexture(int nameID, Texture value) => SetTexture(Shader.NameOf(nameID), value);

		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var o) ? o : Vector2.zero;
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var s) ? s : Vector2.one;
		public void SetTextureScale(string name, Vector2 value) => scales[name] = value;

		public void EnableKeyword(string keyword) => keywords.Add(keyword);
		public void DisableKeyword(string keyword) => keywords.Remove(keyword);

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null)
				return;
			Copy(mat.colors, colors);
			Copy(mat.floats, floats);
			Copy(mat.vectors, vectors);
			Copy(mat.matrices, matrices);
			Copy(mat.textures, textures);
			Copy(mat.offsets, offsets);
			Copy(mat.scales, scales);
			keywords.Clear();
			keywords.UnionWith(mat.keywords);
			queue = mat.queue;
			enableInstancing = mat.enableInstancing;
			globalIlluminationFlags = mat.globalIlluminationFlags;
		}

		static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			to.Clear();
			foreach (var pair in from)
				to[pair.Key] = pair.Value;
		}

		public void Lerp(Material start, Material end, float t)
		{
			foreach (var key in start.colors.Keys.Intersect(end.colors.Keys).ToList())
				colors[key] = Color.Lerp(start.colors[key], end.colors[key], t);
			foreach (var key in start.floats.Keys.Intersect(end.floats.Keys).ToList())
				floats[key] = Mathf.Lerp(start.floats[key], end.floats[key], t);
		}
	}

	[Flags]
	public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector2[] uv0 = new Vector2[0];
		Color[] cols = new Color[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		Bounds meshBounds;

		// The MeshFilter for which MeshFilter.mesh made this copy.
		internal object InstanceOwner;

		public Mesh() { }

		internal Mesh Copy()
		{
			var m = new Mesh { name = name + " Instance" };
			m.verts = (Vector3[])verts.Clone();
			m.norms = (Vector3[])norms.Clone();
			m.uv0 = (Vector2[])uv0.Clone();
			m.cols = (Color[])cols.Clone();
			m.subMeshes = subMeshes.Select(s => (int[])s.Clone()).ToList();
			m.meshBounds = meshBounds;
			return m;
		}

		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])uv0.Clone(); set => uv0 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		public Color[] colors { get => (Color[])cols.Clone(); set => cols = value == null ? new Color[0] : (Color[])value.Clone(); }

		public int[] triangles
		{
			get => subMeshes.SelectMany(s => s).ToArray();
			set
			{
				subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
				RecalculateBounds();
			}
		}

		public int vertexCount => verts.Length;

		public Bounds bounds { get => meshBounds; set => meshBounds = value; }
		public bool isReadable => true;

		public void Clear() => Clear(true);

		public void Clear(bool keepVertexLayout)
		{
			verts = new Vector3[0];
			norms = new Vector3[0];
			uv0 = new Vector2[0];
			cols = new Color[0];
			subMeshes = new List<int[]> { new int[0] };
			meshBounds = default;
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				meshBounds = default;
				return;
			}
			Vector3 lo = verts[0], hi = verts[0];
			foreach (var v in verts)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			meshBounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// Each vertex gets the area-weighted average of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			foreach (var tris in subMeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					if (a >= verts.Length || b >= verts.Length || c >= verts.Length)
						continue;
					var face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
					n[a] += face;
					n[b] += face;
					n[c] += face;
				}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			norms = n;
		}

		// Ray against the triangles in mesh space; both faces count. Returns the nearest hit distance.
		internal bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
		{
			distance = float.PositiveInfinity;
			normal = Vector3.zero;
			triangleIndex = -1;
			int baseIndex = 0;
			foreach (var tris in subMeshes)
			{
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int ia = tris[i], ib = tris[i + 1], ic = tris[i + 2];
					if (ia >= verts.Length || ib >= verts.Length || ic >= verts.Length)
						continue;
					Vector3 a = verts[ia], e1 = verts[ib] - a, e2 = verts[ic] - a;
					var p = Vector3.Cross(ray.direction, e2);
					float det = Vector3.Dot(e1, p);
					if (Math.Abs(det) < 1e-12f)
						continue;
					float inv = 1f / det;
					var s = ray.origin - a;
					float u = Vector3.Dot(s, p) * inv;
					if (u < 0f || u > 1f)
						continue;
					var q = Vector3.Cross(s, e1);
					float v = Vector3.Dot(ray.direction, q) * inv;
					if (v < 0f || u + v > 1f)
						continue;
					float t = Vector3.Dot(e2, q) * inv;
					if (t >= 0f && t <= maxDistance && t < distance)
					{
						distance = t;
						var n = Vector3.Cross(e1, e2).normalized;
						normal = Vector3.Dot(n, ray.direction) > 0f ? -n : n;
						triangleIndex = (baseIndex + i) / 3;
					}
				}
				baseIndex += tris.Length;
			}
			return triangleIndex >= 0;
		}

		internal bool HasTriangles => subMeshes.Any(s => s.Length >= 3);
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get => shared; set => shared = value; }

		// As in Unity: the first read makes this filter its own copy of the shared mesh (an empty mesh when none).
		public Mesh mesh
		{
			get
			{
				if (shared == null)
					shared = new Mesh { InstanceOwner = this };
				else if (!ReferenceEquals(shared.InstanceOwner, this))
				{
					shared = shared.Copy();
					shared.InstanceOwner = this;
				}
				return shared;
			}
			set => shared = value;
		}
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool isEnabled = true;

		public bool enabled { get => isEnabled; set => isEnabled = value; }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set
			{
				var copy = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
				copy[0] = value;
				mats = copy;
			}
		}

		public Material[] sharedMaterials
		{
			get => (Material[])mats.Clone();
			set => mats = value == null ? new Material[0] : (Material[])value.Clone();
		}

		// As in Unity: reading material makes this renderer its own copy of the shared material; a renderer
		// without one gets a new default material (Unity would log an error and return nothing).
		public Material material
		{
			get
			{
				if (mats.Length == 0)
					mats = new Material[1];
				return Instance(0);
			}
			set => sharedMaterial = value;
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mats.Length; i++)
					Instance(i);
				return (Material[])mats.Clone();
			}
			set => sharedMaterials = value;
		}

		Material Instance(int i)
		{
			var m = mats[i];
			if (m == null)
			{
				m = new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)", InstanceOwner = this };
				mats[i] = m;
			}
			else if (!ReferenceEquals(m.InstanceOwner, this))
			{
				m = new Material(m) { name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)", InstanceOwner = this };
				mats[i] = m;
			}
			return m;
		}

		// The box in the renderer's own space; null when the renderer keeps world coordinates itself.
		internal virtual Bounds LocalBounds
		{
			get
			{
				var filter = gameObject?.GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null)
					return filter.sharedMesh.bounds;
				return new Bounds(Vector3.zero, Vector3.one);
			}
		}

		public virtual Bounds bounds
		{
			get => transform == null ? LocalBounds : BoundsMath.Transform(LocalBounds, transform.localToWorldMatrix);
			set { }
		}

		public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
		public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; } = Vector2.one;

		internal override Bounds LocalBounds => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public sealed class LineRenderer : Renderer
	{
		List<Vector3> points = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };

		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public LineAlignment alignment { get; set; } = LineAlignment.View;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float shadowBias { get; set; }

		public int positionCount
		{
			get => points.Count;
			set
			{
				value = Math.Max(0, value);
				while (points.Count < value)
					points.Add(Vector3.zero);
				if (points.Count > value)
					points.RemoveRange(value, points.Count - value);
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < points.Count)
				points[index] = position;
		}

		public Vector3 GetPosition(int index) => index >= 0 && index < points.Count ? points[index] : Vector3.zero;

		// Takes all the given points (the count follows the array).
		public void SetPositions(Vector3[] positions)
		{
			points = positions == null ? new List<Vector3>() : new List<Vector3>(positions);
		}

		public int GetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, points.Count);
			for (int i = 0; i < n; i++)
				positions[i] = points[i];
			return n;
		}

		Vector3 World(int i) => useWorldSpace || transform == null ? points[i] : transform.TransformPoint(points[i]);

		internal override Bounds LocalBounds
		{
			get
			{
				if (points.Count == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				var b = new Bounds(points[0], Vector3.zero);
				foreach (var p in points)
					b.Encapsulate(p);
				b.Expand(Math.Max(startWidth, endWidth) * widthMultiplier);
				return b;
			}
		}

		public override Bounds bounds
		{
			get
			{
				if (!useWorldSpace)
					return base.bounds;
				var b = LocalBounds;
				return b;
			}
			set { }
		}

		public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);
		public void BakeMesh(Mesh mesh, Camera camera) => BakeMesh(mesh, false);
		public void BakeMesh(Mesh mesh, Camera camera, bool useTransform) => BakeMesh(mesh, useTransform);

		// A flat strip of quads along the line, as wide as the line, lying across world up (faces up for a level
		// line). Vertices are in the renderer's local space unless useTransform.
		public void BakeMesh(Mesh mesh, bool useTransform)
		{
			if (mesh == null)
				throw new ArgumentNullException(nameof(mesh));
			mesh.Clear();
			int n = points.Count;
			if (n < 2)
				return;
			var verts = new Vector3[n * 2];
			var uvs = new Vector2[n * 2];
			for (int i = 0; i < n; i++)
			{
				var p = World(i);
				var dir = (i < n - 1 ? World(i + 1) - p : p - World(i - 1)).normalized;
				var side = Vector3.Cross(Vector3.up, dir);
				if (side.sqrMagnitude < 1e-8f)
					side = Vector3.Cross(Vector3.forward, dir);
				side = side.normalized;
				float t = n == 1 ? 0f : (float)i / (n - 1);
				float half = Mathf.Lerp(startWidth, endWidth, t) * widthMultiplier * 0.5f;
				var a = p - side * half;
				var b = p + side * half;
				if (!useTransform && transform != null)
				{
					a = transform.InverseTransformPoint(a);
					b = transform.InverseTransformPoint(b);
				}
				verts[i * 2] = a;
				verts[i * 2 + 1] = b;
				uvs[i * 2] = new Vector2(t, 0f);
				uvs[i * 2 + 1] = new Vector2(t, 1f);
			}
			var tris = new List<int>();
			for (int i = 0; i < n - 1; i++)
			{
				int a = i * 2;
				tris.AddRange(new[] { a, a + 1, a + 2, a + 2, a + 1, a + 3 });
			}
			mesh.vertices = verts;
			mesh.uv = uvs;
			mesh.triangles = tris.ToArray();
			mesh.RecalculateNormals();
		}
	}

	public static class Graphics
	{
		public static GraphicsTier activeTier { get; set; } = GraphicsTier.Tier3;

		public static void Blit(Texture source, RenderTexture dest)
		{
			var target = dest ?? RenderTexture.active;
			target?.DrawFrom(source);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);
		public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) => Blit(source, dest);
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}
}
