/*
 * Bundles an A* path with a snapshot of its positions and the requested endpoints. It also holds
 * two metrics computed once at construction: total polyline length and longest single segment.
 */
using UnityEngine;
using Pathfinding;

namespace Systems.ExitPaths.Paths
{
	public class PathResult
	{
		public static readonly PathResult Empty = new PathResult();
		public readonly Path AstarPath;
		public readonly ImmutablePath Path = ImmutablePath.Empty;
		public readonly Vector3 From;
		public readonly Vector3 To;
		public float Dist { get; private set; }
		public float MaxDistBetweenNodes { get; private set; }
		private bool HasPath => AstarPath != null;
		/// <summary>
		/// These read AstarPath directly, and on Empty it is null.
		/// </summary>
		public bool CompletedSuccessfully => AstarPath.CompleteState == PathCompleteState.Complete;
		public bool Done => AstarPath.IsDone();
		public bool HasResult => !Equals(Empty) && HasPath;

		private PathResult()
		{

		}

		public PathResult(Path astarPath, Vector3 from, Vector3 to)
		{
			AstarPath = astarPath;
			Path = new ImmutablePath(astarPath.vectorPath);
			RecalculateMetrics();
			From = from;
			To = to;
		}

		public PathResult(Path astarPath, ImmutablePath immutablePath, Vector3 from, Vector3 to)
		{
			AstarPath = astarPath;
			Path = immutablePath;
			RecalculateMetrics();
			From = from;
			To = to;
		}

		/// <summary>
		/// For nodes (0,0,0), (3,4,0) and (3,4,1), the segments are 5 and 1, so Dist is 6 and
		/// MaxDistBetweenNodes is 5. With fewer than two nodes, both stay 0.
		/// </summary>
		private void RecalculateMetrics()
		{
			var dist = 0f;
			var maxDist = 0f;
			for (var i = 1; i < Path.Nodes.Count; i++)
			{
				float d = Vector3.Distance(Path.Nodes[i - 1], Path.Nodes[i]);
				dist += d;
				maxDist = Mathf.Max(maxDist, d);
			}

			Dist = dist;
			MaxDistBetweenNodes = maxDist;
		}
	}
}
