// Stand-in for the A* Pathfinding Project's path modifiers: StartEndModifier sets the path's ends from the points asked
// for, FunnelModifier straightens the path to the corners it must go round (the longest straight runs over free cells),
// SimpleSmoothModifier subdivides the path and rounds its corners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	[Serializable]
	public class StartEndModifier
	{
		public enum Exactness { SnapToNode, Original, Interpolate, ClosestOnNode, NodeConnection }

		public Exactness exactStartPoint = Exactness.ClosestOnNode;
		public Exactness exactEndPoint = Exactness.ClosestOnNode;

		public void Apply(Path p)
		{
			if (!(p is ABPath path) || path.vectorPath.Count == 0 || path.Graph == null)
				return;
			if (path.vectorPath.Count == 1)
				path.vectorPath.Add(path.vectorPath[0]);
			path.vectorPath[0] = Point(exactStartPoint, path.originalStartPoint, path.startCell, path.vectorPath[0], path.Graph);
			int last = path.vectorPath.Count - 1;
			path.vectorPath[last] = Point(exactEndPoint, path.originalEndPoint, path.endCell, path.vectorPath[last], path.Graph);
		}

		static Vector3 Point(Exactness exactness, Vector3 original, int cell, Vector3 node, RecastGraph graph)
		{
			switch (exactness)
			{
				case Exactness.SnapToNode: return node;
				case Exactness.Original: return original;
				default: return graph.ClosestOnCell(cell, original);
			}
		}
	}

	public abstract class MonoModifier : MonoBehaviour
	{
		public abstract void Apply(Path path);
	}

	public class FunnelModifier : MonoModifier
	{
		public override void Apply(Path path)
		{
			var points = path.vectorPath;
			if (path.Graph == null || points.Count < 3)
				return;
			var result = new List<Vector3> { points[0] };
			for (int i = 0; i < points.Count - 1;)
			{
				int j = i + 1;
				while (j + 1 < points.Count && path.Graph.LineOfSight(points[i], points[j + 1]))
					j++;
				result.Add(points[j]);
				i = j;
			}
			path.vectorPath = result;
		}
	}

	public class SimpleSmoothModifier : MonoModifier
	{
		public int subdivisions = 2;
		public int iterations = 2;
		public float strength = 0.5f;

		public override void Apply(Path path)
		{
			var points = path.vectorPath;
			if (points.Count < 3)
				return;
			for (int s = 0; s < subdivisions; s++)
			{
				var finer = new List<Vector3> { points[0] };
				for (int i = 1; i < points.Count; i++)
				{
					finer.Add(Vector3.Lerp(points[i - 1], points[i], 0.5f));
					finer.Add(points[i]);
				}
				points = finer;
			}
			for (int it = 0; it < iterations; it++)
			{
				var smoothed = new List<Vector3>(points);
				for (int i = 1; i < points.Count - 1; i++)
					smoothed[i] = Vector3.Lerp(points[i], (points[i - 1] + points[i + 1]) / 2f, strength);
				points = smoothed;
			}
			path.vectorPath = points;
		}
	}
}
