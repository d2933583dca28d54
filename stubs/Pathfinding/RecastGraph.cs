// Stand-in for the A* Pathfinding Project's graphs: a RecastGraph is scanned from the colliders inside its bounds into
// a grid of square cells on the ground plane (the bounds' centre height); a collider on the mask that fills the band
// between walkableClimb and walkableHeight above the ground blocks every cell within characterRadius of it.
// A* runs over the free cells (8 neighbours, no corner cutting).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public struct GraphMask
	{
		readonly int value;

		GraphMask(int value) => this.value = value;

		public static GraphMask everything => new GraphMask(-1);
		public bool Contains(int graphIndex) => ((value >> graphIndex) & 1) != 0;
		public static implicit operator GraphMask(int mask) => new GraphMask(mask);
		public static implicit operator int(GraphMask mask) => mask.value;
	}

	public class NNConstraint
	{
		public GraphMask graphMask = GraphMask.everything;
	}

	public struct NNInfo
	{
		public Vector3 position;
		public Vector3 clampedPosition;
	}

	public abstract class NavGraph
	{
		public uint graphIndex;

		public abstract void Scan();
		public abstract NNInfo GetNearest(Vector3 position);
		internal virtual void UpdateArea(Bounds bounds) { }
	}

	public class RecastGraph : NavGraph
	{
		public Vector3 forcedBoundsCenter;
		public Vector3 forcedBoundsSize = new Vector3(100f, 40f, 100f);
		public float cellSize = 0.5f;
		public float characterRadius = 0.5f;
		public float walkableHeight = 2f;
		public float walkableClimb = 0.5f;
		public float maxSlope = 30f;
		public float editorTileSize = 128;
		public LayerMask mask = -1;
		public bool rasterizeColliders;
		public bool rasterizeMeshes = true;
		public bool rasterizeTerrain = true;

		int width, depth;
		float originX, originZ, groundY;
		bool[] free;

		internal bool IsScanned => free != null;

		// The bounds of the colliders on the mask.
		public void SnapForceBoundsToScene()
		{
			bool any = false;
			var all = new Bounds();
			foreach (var c in Obstacles())
			{
				if (any)
					all.Encapsulate(c.bounds);
				else
					all = c.bounds;
				any = true;
			}
			if (!any)
				return;
			forcedBoundsCenter = all.center;
			forcedBoundsSize = all.size;
		}

		IEnumerable<Collider> Obstacles()
		{
			if (!rasterizeColliders)
				yield break;
			foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider>())
				if (c.IsLive && !c.isTrigger && (mask & (1 << c.gameObject.layer)) != 0)
					yield return c;
		}

		public override void Scan()
		{
			width = Math.Max(1, (int)Math.Ceiling(forcedBoundsSize.x / cellSize));
			depth = Math.Max(1, (int)Math.Ceiling(forcedBoundsSize.z / cellSize));
			originX = forcedBoundsCenter.x - width * cellSize / 2f;
			originZ = forcedBoundsCenter.z - depth * cellSize / 2f;
			groundY = forcedBoundsCenter.y;
			free = new bool[width * depth];
			Rasterize(0, 0, width - 1, depth - 1);
		}

		internal override void UpdateArea(Bounds bounds)
		{
			if (!IsScanned)
				return;
			bounds.Expand(characterRadius * 2f);
			Rasterize(CellX(bounds.min.x), CellZ(bounds.min.z), CellX(bounds.max.x), CellZ(bounds.max.z));
		}

		// Frees the cells of a rectangle, then blocks those near an obstacle.
		void Rasterize(int x0, int z0, int x1, int z1)
		{
			for (int z = z0; z <= z1; z++)
				for (int x = x0; x <= x1; x++)
					free[z * width + x] = true;
			var slab = new Bounds(forcedBoundsCenter, forcedBoundsSize);
			foreach (var c in Obstacles())
			{
				var b = c.bounds;
				if (!b.Intersects(slab) || b.min.y >= groundY + walkableHeight || b.max.y <= groundY + walkableClimb)
					continue;
				float r = characterRadius;
				for (int z = Math.Max(z0, CellZ(b.min.z - r)); z <= Math.Min(z1, CellZ(b.max.z + r)); z++)
					for (int x = Math.Max(x0, CellX(b.min.x - r)); x <= Math.Min(x1, CellX(b.max.x + r)); x++)
					{
						var p = Center(z * width + x);
						float dx = Math.Max(0f, Math.Max(b.min.x - p.x, p.x - b.max.x)), dz = Math.Max(0f, Math.Max(b.min.z - p.z, p.z - b.max.z));
						if (dx * dx + dz * dz < r * r)
							free[z * width + x] = false;
					}
			}
		}

		int CellX(float x) => Mathf.Clamp((int)Math.Floor((x - originX) / cellSize), 0, width - 1);
		int CellZ(float z) => Mathf.Clamp((int)Math.Floor((z - originZ) / cellSize), 0, depth - 1);
		internal Vector3 Center(int cell) => new Vector3(originX + (cell % width + 0.5f) * cellSize, groundY, originZ + (cell / width + 0.5f) * cellSize);

		internal bool IsFree(Vector3 p)
		{
			float x = (p.x - originX) / cellSize, z = (p.z - originZ) / cellSize;
			return x >= 0 && z >= 0 && x < width && z < depth && free[(int)z * width + (int)x];
		}

		// The point of a cell nearest to a position, on the ground.
		internal Vector3 ClosestOnCell(int cell, Vector3 p)
		{
			var c = Center(cell);
			float h = cellSize / 2f;
			return new Vector3(Mathf.Clamp(p.x, c.x - h, c.x + h), groundY, Mathf.Clamp(p.z, c.z - h, c.z + h));
		}

		// The free cell nearest to a position: rings around its cell, -1 when none is free.
		internal int NearestCell(Vector3 p)
		{
			if (!IsScanned)
				return -1;
			int cx = CellX(p.x), cz = CellZ(p.z), best = -1;
			float bestDist = float.MaxValue;
			for (int ring = 0; ring < Math.Max(width, depth); ring++)
			{
				for (int z = cz - ring; z <= cz + ring; z++)
					for (int x = cx - ring; x <= cx + ring; x++)
					{
						if (x < 0 || z < 0 || x >= width || z >= depth || (Math.Abs(x - cx) != ring && Math.Abs(z - cz) != ring) || !free[z * width + x])
							continue;
						float d = (Center(z * width + x) - p).sqrMagnitude;
						if (d < bestDist)
						{
							bestDist = d;
							best = z * width + x;
						}
					}
				if (best >= 0)
					return best;
			}
			return -1;
		}

		public override NNInfo GetNearest(Vector3 position)
		{
			int cell = NearestCell(position);
			if (cell < 0)
				return new NNInfo { position = Vector3.positiveInfinity, clampedPosition = Vector3.positiveInfinity };
			return new NNInfo { position = Center(cell), clampedPosition = ClosestOnCell(cell, position) };
		}

		static readonly int[] Dx = { 1, -1, 0, 0, 1, 1, -1, -1 }, Dz = { 0, 0, 1, -1, 1, -1, 1, -1 };

		// A* from one cell to another; the cells of the path, or null when the goal cannot be reached.
		internal List<int> FindPath(int start, int goal)
		{
			var cost = new float[free.Length];
			var parent = new int[free.Length];
			var closed = new bool[free.Length];
			Array.Fill(cost, float.MaxValue);
			cost[start] = 0f;
			parent[start] = -1;
			var open = new PriorityQueue<int, float>();
			open.Enqueue(start, Heuristic(start, goal));
			while (open.TryDequeue(out int cell, out _))
			{
				if (cell == goal)
				{
					var cells = new List<int>();
					for (int c = goal; c >= 0; c = parent[c])
						cells.Add(c);
					cells.Reverse();
					return cells;
				}
				if (closed[cell])
					continue;
				closed[cell] = true;
				int x = cell % width, z = cell / width;
				for (int i = 0; i < 8; i++)
				{
					int nx = x + Dx[i], nz = z + Dz[i];
					if (nx < 0 || nz < 0 || nx >= width || nz >= depth || !free[nz * width + nx])
						continue;
					if (i >= 4 && (!free[z * width + nx] || !free[nz * width + x]))
						continue;
					int next = nz * width + nx;
					float c2 = cost[cell] + (i >= 4 ? 1.41421356f : 1f) * cellSize;
					if (closed[next] || c2 >= cost[next])
						continue;
					cost[next] = c2;
					parent[next] = cell;
					open.Enqueue(next, c2 + Heuristic(next, goal));
				}
			}
			return null;
		}

		float Heuristic(int a, int b)
		{
			int dx = Math.Abs(a % width - b % width), dz = Math.Abs(a / width - b / width);
			return (Math.Max(dx, dz) + 0.41421356f * Math.Min(dx, dz)) * cellSize;
		}

		// Every cell reachable from a cell, with the cell it was reached from (breadth first).
		internal Dictionary<int, int> Flood(int start)
		{
			var parents = new Dictionary<int, int> { [start] = -1 };
			var queue = new Queue<int>();
			queue.Enqueue(start);
			while (queue.Count > 0)
			{
				int cell = queue.Dequeue(), x = cell % width, z = cell / width;
				for (int i = 0; i < 4; i++)
				{
					int nx = x + Dx[i], nz = z + Dz[i], next = nz * width + nx;
					if (nx < 0 || nz < 0 || nx >= width || nz >= depth || !free[next] || parents.ContainsKey(next))
						continue;
					parents[next] = cell;
					queue.Enqueue(next);
				}
			}
			return parents;
		}

		// Whether the straight line between two points stays on free cells.
		internal bool LineOfSight(Vector3 a, Vector3 b)
		{
			int steps = (int)Math.Ceiling(Vector3.Distance(new Vector3(a.x, 0f, a.z), new Vector3(b.x, 0f, b.z)) / (cellSize * 0.5f));
			for (int i = 0; i <= steps; i++)
				if (!IsFree(Vector3.Lerp(a, b, steps == 0 ? 0f : (float)i / steps)))
					return false;
			return true;
		}
	}
}
