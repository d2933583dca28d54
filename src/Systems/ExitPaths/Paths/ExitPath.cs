/*
 * Pairs a source-to-sink search with its path result and exposes the route's nodes, the source and
 * the agent radius from the search's graph settings. Validity starts as whether A* completed, and
 * SetValidity can override it later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Systems.ExitPaths.Paths
{
	using Graphs;
	using Behaviours;

	public class ExitPath
	{
		/// <summary>
		/// None has a null Search and the empty PathResult, so Exists is false for it.
		/// </summary>
		public static readonly ExitPath None = new ExitPath();
		public readonly ISourceSinkSearch Search;
		public Source Source => Search.GetSource();
		public float Radius => Search.GetGraph().GetSettings().AgentRadius;
		public bool Valid { get; private set; } = true;
		public readonly PathResult PathResult = PathResult.Empty;

		private ExitPath()
		{

		}

		public ExitPath(ISourceSinkSearch search, PathResult pathResult)
		{
			this.Search = search;
			this.PathResult = pathResult;
			this.Valid = pathResult.CompletedSuccessfully;
		}

		/// <summary>
		/// Equals is not overridden, so this compares against None by reference.
		/// </summary>
		public bool Exists => !Equals(None) && PathResult.HasResult;

		public int NodeCount => PathResult.Path.Nodes.Count;
		public IReadOnlyList<Vector3> Nodes => PathResult.Path.Nodes;

		public void SetValidity(bool isValid)
		{
			Valid = isValid;
		}

		public override string ToString()
		{
			return Exists ? $"{Search.GetSource().transform.name} to {Search.GetSink().transform.name} of length {NodeCount}" : "ExitPath.None";
		}
	}
}
