// Stand-in for Unity's physics queries: colliders keep their shape; Physics.Raycast and friends test rays and
// volumes against the enabled colliders of active GameObjects whose layer is in the mask (boxes as oriented boxes,
// spheres as spheres, mesh colliders by their triangles, the rest by their bounds). Nothing moves or collides.
// A ray that starts inside a collider does not hit it, as Unity documents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public sealed class PhysicMaterial : Object
	{
	}

	public class Collider : Component
	{
		bool isEnabled = true;

		public bool enabled { get => isEnabled; set => isEnabled = value; }
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public PhysicMaterial material { get => sharedMaterial ??= new PhysicMaterial(); set => sharedMaterial = value; }
		public Rigidbody attachedRigidbody => gameObject?.GetComponentInParent<Rigidbody>();

		// World axis-aligned bounds; empty (size 0 at the origin) when disabled or inactive, as in Unity.
		public Bounds bounds => IsLive ? WorldBounds : new Bounds(Vector3.zero, Vector3.zero);

		internal bool IsLive => isEnabled && !isDestroyed && gameObject != null && gameObject.activeInHierarchy;

		internal virtual Bounds WorldBounds => new Bounds(transform.position, Vector3.zero);

		// Ray test in world space; the default uses the world bounds.
		internal virtual bool RaycastWorld(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			return RayBox(ray, WorldBounds, Matrix4x4.identity, maxDistance, this, ref hit);
		}

		public Vector3 ClosestPoint(Vector3 position) => ClosestPointOnBounds(position);
		public Vector3 ClosestPointOnBounds(Vector3 position) => WorldBounds.ClosestPoint(position);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return IsLive && RaycastWorld(ray, maxDistance, out hitInfo);
		}

		// Ray against a box given in the space of a matrix (local box through localToWorld): the entry point,
		// distance along the world ray and the face normal. Starting inside counts as no hit.
		internal static bool RayBox(Ray ray, Bounds box, Matrix4x4 localToWorld, float maxDistance, Collider collider, ref RaycastHit hit)
		{
			var toLocal = localToWorld.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			Vector3 lo = box.min, hi = box.max;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2)
				{
					float t = t1; t1 = t2; t2 = t;
					s = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				if (t2 < tMax)
					tMax = t2;
				if (tMin > tMax)
					return false;
			}
			if (axis < 0 || tMin < 0f)
				return false;
			var localPoint = o + d * tMin;
			var worldPoint = localToWorld.MultiplyPoint3x4(localPoint);
			float distance = Vector3.Distance(ray.origin, worldPoint);
			if (distance > maxDistance)
				return false;
			var n = Vector3.zero;
			n[axis] = sign;
			var worldNormal = toLocal.transpose.MultiplyVector(n).normalized;
			hit = new RaycastHit { point = worldPoint, normal = worldNormal, distance = distance, m_Collider = collider, triangleIndex = -1 };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		Bounds LocalBox => new Bounds(center, size);
		internal override Bounds WorldBounds => BoundsMath.Transform(LocalBox, transform.localToWorldMatrix);

		internal override bool RaycastWorld(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			return RayBox(ray, LocalBox, transform.localToWorldMatrix, maxDistance, this, ref hit);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal Vector3 WorldCenter => transform.TransformPoint(center);

		internal float WorldRadius
		{
			get
			{
				var s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Bounds WorldBounds => new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));

		internal override bool RaycastWorld(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			Vector3 c = WorldCenter, oc = ray.origin - c;
			float r = WorldRadius;
			if (oc.sqrMagnitude <= r * r)
				return false;
			float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0f)
				return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > maxDistance)
				return false;
			var p = ray.GetPoint(t);
			hit = new RaycastHit { point = p, normal = (p - c).normalized, distance = t, m_Collider = this, triangleIndex = -1 };
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// 0 = X, 1 = Y, 2 = Z
		public int direction { get; set; } = 1;

		internal override Bounds WorldBounds
		{
			get
			{
				var size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				size[direction] = Math.Max(height, radius * 2f);
				return BoundsMath.Transform(new Bounds(center, size), transform.localToWorldMatrix);
			}
		}
	}

	public class MeshCollider : Collider
	{
		Mesh mesh;

		// As in Unity, a new mesh collider takes the mesh of the object's MeshFilter.
		public Mesh sharedMesh
		{
			get => mesh ??= gameObject?.GetComponent<MeshFilter>()?.sharedMesh;
			set => mesh = value;
		}

		public bool convex { get; set; }

		internal override Bounds WorldBounds
		{
			get
			{
				var m = sharedMesh;
				return m == null ? new Bounds(transform.position, Vector3.zero) : BoundsMath.Transform(m.bounds, transform.localToWorldMatrix);
			}
		}

		internal override bool RaycastWorld(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			var m = sharedMesh;
			if (m == null)
				return false;
			var toWorld = transform.localToWorldMatrix;
			if (convex || !m.HasTriangles)
				return RayBox(ray, m.bounds, toWorld, maxDistance, this, ref hit);
			var toLocal = toWorld.inverse;
			var localDir = toLocal.MultiplyVector(ray.direction);
			var localRay = new Ray(toLocal.MultiplyPoint3x4(ray.origin), localDir);
			if (!m.Raycast(localRay, float.PositiveInfinity, out float localDistance, out Vector3 localNormal, out int tri))
				return false;
			var worldPoint = toWorld.MultiplyPoint3x4(localRay.GetPoint(localDistance));
			float distance = Vector3.Distance(ray.origin, worldPoint);
			if (distance > maxDistance)
				return false;
			hit = new RaycastHit
			{
				point = worldPoint,
				normal = toLocal.transpose.MultiplyVector(localNormal).normalized,
				distance = distance,
				m_Collider = this,
				triangleIndex = tri
			};
			return true;
		}
	}

	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public Vector3 velocity { get; private set; }

		// Moves the transform by the motion; nothing blocks it. A trigger collider whose bounds it enters or leaves gets
		// OnTriggerEnter/OnTriggerExit with this controller, and this controller's object gets them with the trigger.
		public CollisionFlags Move(Vector3 motion)
		{
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			var before = WorldBounds;
			transform.position += motion;
			foreach (var trigger in FindObjectsOfType<Collider>())
				if (trigger.isTrigger && trigger != this && trigger.IsLive && trigger.WorldBounds.Intersects(before) != trigger.WorldBounds.Intersects(WorldBounds))
				{
					var message = trigger.WorldBounds.Intersects(WorldBounds) ? "OnTriggerEnter" : "OnTriggerExit";
					trigger.gameObject.SendMessage(message, this);
					gameObject.SendMessage(message, trigger);
				}
			return CollisionFlags.None;
		}

		internal override Bounds WorldBounds
		{
			get
			{
				var size = new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
				return BoundsMath.Transform(new Bounds(center, size), transform.localToWorldMatrix);
			}
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }

		public bool freezeRotation
		{
			get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
		}

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		public void Sleep() { }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int triangleIndex { get; internal set; }
		public Collider collider => m_Collider;
		public Transform transform => m_Collider != null ? m_Collider.transform : null;
		public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
	}

	public struct LayerMask
	{
		int mask;

		static readonly string[] names = MakeNames();

		// Unity's built-in layers and the project's (Infrastructure.Layers.Layer); unnamed slots are empty.
		static string[] MakeNames()
		{
			var n = new string[32];
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			n[5] = "UI";
			string[] project =
			{
				"IgnoreTopDown", "Selectables", "IgnoreVR", "Floor", "Player", "Obstacles", "EscapeRoute", "TestOBJ", "IgnorePhysics",
				"VROnly", "MiniModelPreview", "SelectableIcon", "EndlessPlane", "ExteriorObjectBlocking", "PostProcessing", "OtherPlayers"
			};
			for (int i = 0; i < project.Length; i++)
				n[8 + i] = project[i];
			return n;
		}

		public int value { get => mask; set => mask = value; }

		public static implicit operator int(LayerMask mask) => mask.mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

		// -1 when no layer has the name ("IgnoreRaycast" is taken for "Ignore Raycast", as the project's enum spells it).
		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			for (int i = 0; i < 32; i++)
				if (names[i] == layerName)
					return i;
			return layerName == "IgnoreRaycast" ? 2 : -1;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static bool queriesHitTriggers { get; set; } = true;

		// The colliders a query looks at: enabled, on active objects, in the mask, triggers as asked.
		static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction triggers)
		{
			bool withTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			foreach (var go in GameObject.AllObjects.ToArray())
			{
				if (go.isDestroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (var c in go.ComponentList)
					if (c is Collider col && col.IsLive && (withTriggers || !col.isTrigger))
						yield return col;
			}
		}

		static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
		{
			var hits = new List<RaycastHit>();
			if (ray.direction == Vector3.zero)
				return hits;
			foreach (var c in Candidates(layerMask, triggers))
				if (c.RaycastWorld(ray, maxDistance, out var hit))
					hits.Add(hit);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, float.PositiveInfinity);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(new Ray(origin, direction), out hitInfo);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Raycast(Ray ray) => Raycast(ray, out _);
		public static bool Raycast(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Raycast(ray, out _, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

		// The nearest hit along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var hits = Hits(ray, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Hits(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Linecast(start, end, out _, layerMask, queryTriggerInteraction);

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var d = end - start;
			return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
		}

		// Volumes are tested against the colliders' world bounds; a rotated box by its own world bounds.
		static Collider[] Overlapping(Func<Bounds, bool> touches, int layerMask, QueryTriggerInteraction triggers) =>
			Candidates(layerMask, triggers).Where(c => touches(c.WorldBounds)).ToArray();

		static Bounds BoxBounds(Vector3 center, Vector3 halfExtents, Quaternion orientation) =>
			BoundsMath.Transform(new Bounds(Vector3.zero, halfExtents * 2f), Matrix4x4.TRS(center, orientation, Vector3.one));

		static bool SphereTouches(Bounds b, Vector3 center, float radius) => b.SqrDistance(center) <= radius * radius;

		static bool CapsuleTouches(Bounds b, Vector3 p0, Vector3 p1, float radius)
		{
			float length = Vector3.Distance(p0, p1);
			int steps = Math.Min(64, Math.Max(1, (int)Math.Ceiling(length / Math.Max(radius * 0.5f, 1e-3f))));
			for (int i = 0; i <= steps; i++)
				if (SphereTouches(b, Vector3.Lerp(p0, p1, (float)i / steps), radius))
					return true;
			return false;
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity);
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var box = BoxBounds(center, halfExtents, orientation);
			return Overlapping(b => b.Intersects(box), layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Overlapping(b => SphereTouches(b, position, radius), layerMask, queryTriggerInteraction);

		public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Overlapping(b => CapsuleTouches(b, point0, point1, radius), layerMask, queryTriggerInteraction);

		static int Fill(Collider[] found, Collider[] results)
		{
			int n = Math.Min(found.Length, results.Length);
			Array.Copy(found, results, n);
			return n;
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents) => CheckBox(center, halfExtents, Quaternion.identity);
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			OverlapBox(center, halfExtents, orientation, layermask, queryTriggerInteraction).Length > 0;

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			OverlapCapsule(start, end, radius, layermask, queryTriggerInteraction).Length > 0;
	}
}
