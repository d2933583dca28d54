// Stand-in for the A* Pathfinding Project's AstarPath component and its graph data: holds the graphs, scans them,
// queues graph updates for bounds (run on the next frame) and computes a started path at once, then calls its callback.
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public AstarData data = new AstarData();
	public PathLog logPathResults = PathLog.Normal;
	readonly List<Bounds> queuedUpdates = new List<Bounds>();

	public NavGraph[] graphs => data.graphs;
	public bool IsAnyGraphUpdateInProgress => false;
	public bool IsAnyGraphUpdateQueued => queuedUpdates.Count > 0;

	void Awake() => active = this;

	void OnDestroy()
	{
		if (active == this)
			active = null;
	}

	public IEnumerable<Progress> ScanAsync(NavGraph graph)
	{
		yield return new Progress(0f, "Scanning");
		graph.Scan();
		yield return new Progress(1f, "Done");
	}

	public void UpdateGraphs(Bounds bounds) => queuedUpdates.Add(bounds);

	void Update()
	{
		foreach (var bounds in queuedUpdates.ToArray())
			foreach (var graph in graphs.Where(g => g != null))
				graph.UpdateArea(bounds);
		queuedUpdates.Clear();
	}

	public static void StartPath(Path path, bool pushToFront = false) => path.Run(active != null ? active.graphs : new NavGraph[0]);
}

namespace Pathfinding
{
	public enum PathLog { None, Normal, Heavy, InGame, OnlyErrors }

	public struct Progress
	{
		public readonly float progress;
		public readonly string description;

		public Progress(float progress, string description)
		{
			this.progress = progress;
			this.description = description;
		}
	}

	public class AstarData
	{
		public NavGraph[] graphs = new NavGraph[0];

		// A new graph takes the first free slot; its index is its bit in a GraphMask.
		public NavGraph AddGraph(Type type)
		{
			var graph = (NavGraph)Activator.CreateInstance(type);
			int index = Array.IndexOf(graphs, null);
			if (index < 0)
			{
				index = graphs.Length;
				Array.Resize(ref graphs, index + 1);
			}
			graphs[index] = graph;
			graph.graphIndex = (uint)index;
			return graph;
		}

		public bool RemoveGraph(NavGraph graph)
		{
			int index = Array.IndexOf(graphs, graph);
			if (index < 0)
				return false;
			graphs[index] = null;
			return true;
		}
	}
}
