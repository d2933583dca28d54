// Stand-in for the A* Pathfinding Project's paths: ABPath (A* between the free cells nearest to two points; vectorPath
// holds the cell centres) and FloodPath (every cell reachable from a point). A path is computed on the first scanned
// graph its nnConstraint.graphMask allows when it is started, then its callback is called.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public enum PathCompleteState { NotCalculated = 0, Error = 1, Complete = 2, Partial = 3 }

	public abstract class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public NNConstraint nnConstraint = new NNConstraint();
		public OnPathDelegate callback;
		public PathCompleteState CompleteState { get; protected set; }
		public string errorLog = "";

		public bool IsDone() => CompleteState != PathCompleteState.NotCalculated;
		public bool error => CompleteState == PathCompleteState.Error;

		internal RecastGraph Graph { get; private set; }

		internal void Run(NavGraph[] graphs)
		{
			Graph = graphs.OfType<RecastGraph>().FirstOrDefault(g => g.IsScanned && nnConstraint.graphMask.Contains((int)g.graphIndex));
			if (Graph == null)
				Fail("No scanned graph for the path");
			else
				Calculate();
			callback?.Invoke(this);
		}

		protected abstract void Calculate();

		protected void Fail(string message)
		{
			errorLog = message;
			CompleteState = PathCompleteState.Error;
		}
	}

	public class ABPath : Path
	{
		public Vector3 originalStartPoint, originalEndPoint, startPoint, endPoint;
		internal int startCell = -1, endCell = -1;

		public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null) =>
			new ABPath { originalStartPoint = start, originalEndPoint = end, startPoint = start, endPoint = end, callback = callback };

		protected override void Calculate()
		{
			startCell = Graph.NearestCell(originalStartPoint);
			endCell = Graph.NearestCell(originalEndPoint);
			var cells = startCell < 0 || endCell < 0 ? null : Graph.FindPath(startCell, endCell);
			if (cells == null)
			{
				Fail("No path found");
				return;
			}
			vectorPath = cells.Select(Graph.Center).ToList();
			startPoint = vectorPath[0];
			endPoint = vectorPath[vectorPath.Count - 1];
			CompleteState = PathCompleteState.Complete;
		}
	}

	public class FloodPath : Path
	{
		public Vector3 originalStartPoint;
		internal Dictionary<int, int> parents = new Dictionary<int, int>();

		public static FloodPath Construct(Vector3 start, OnPathDelegate callback = null) =>
			new FloodPath { originalStartPoint = start, callback = callback };

		protected override void Calculate()
		{
			int cell = Graph.NearestCell(originalStartPoint);
			if (cell < 0)
			{
				Fail("No node near the start");
				return;
			}
			parents = Graph.Flood(cell);
			vectorPath = new List<Vector3> { Graph.Center(cell) };
			CompleteState = PathCompleteState.Complete;
		}
	}
}
