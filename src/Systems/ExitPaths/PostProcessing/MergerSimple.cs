namespace Systems.ExitPaths.PostProcessing
{
	using System.Collections.Generic;
	using System.Linq;
	using Behaviours;
	using Data;
	using JetBrains.Annotations;
	using Paths;
	using UnityEngine;
	using Zenject;

	// Merges two paths to the same exit where they join to walk the rest of the way together (within both agents' radii):
	// both are cut at the joint, and a merge node there becomes a new source with both capacities for the next solve.
	[UsedImplicitly]
	public class MergerSimple
	{
		private readonly Queue<MergeNode> queue = new Queue<MergeNode>();

		public MergeNodes MergeNodes { get; }
		public List<Source> DiscardedSources { get; } = new List<Source>();

		[Inject]
		public MergerSimple(MergeNodes mergeNodes)
		{
			MergeNodes = mergeNodes;
		}

		public IEnumerable<ExitPath> CheckForMerges(IEnumerable<ExitPath> candidates)
		{
			var paths = candidates.ToList();
			var merged = new HashSet<int>();
			for (int a = 0; a < paths.Count; a++)
			for (int b = a + 1; b < paths.Count && !merged.Contains(a); b++)
			{
				if (merged.Contains(b) || paths[a].Search.GetSink() != paths[b].Search.GetSink())
					continue;
				PossibleMerge? merge = FindMerge(paths[a], paths[b]) ?? FindMerge(paths[b], paths[a]);
				if (merge == null)
					continue;

				var first = PathSplitter.SplittedPath(merge.Value.FirstPath, 0, merge.Value.NodeIndexFirstPath + 1);
				var second = PathCombiner.AdjustedPath(first, PathSplitter.SplittedPath(merge.Value.SecondPath, 0, merge.Value.NodeIndexSecondPath + 1));
				var node = new MergeNode(first, second, this);
				MergeNodes.Add(node, node.Source);
				queue.Enqueue(node);
				bool aFirst = merge.Value.FirstPath == paths[a];
				paths[a] = aFirst ? first : second;
				paths[b] = aFirst ? second : first;
				merged.Add(a);
				merged.Add(b);
			}

			return paths;
		}

		// The joint: the first node of the first path from which it keeps within reach of the second up to the exit,
		// if they walk together for longer than their joint width; they do not merge where they only meet at the exit.
		private static PossibleMerge? FindMerge(ExitPath first, ExitPath second)
		{
			float reach = first.Radius + second.Radius;
			int joint = first.NodeCount;
			while (joint > 0 && DistanceTo(second, first.Nodes[joint - 1]) <= reach)
				joint--;
			if (joint == 0 || joint >= first.NodeCount - 1)
				return null;

			float together = 0f;
			for (int i = joint + 1; i < first.NodeCount; i++)
				together += Vector3.Distance(first.Nodes[i - 1], first.Nodes[i]);
			int nodeOnSecond = Enumerable.Range(0, second.NodeCount).OrderBy(i => Vector3.Distance(second.Nodes[i], first.Nodes[joint])).First();
			if (together <= 2 * reach || nodeOnSecond == 0)
				return null;

			return new PossibleMerge(first, joint, second, nodeOnSecond);
		}

		private static float DistanceTo(ExitPath path, Vector3 point)
		{
			float min = float.MaxValue;
			for (int i = 1; i < path.NodeCount; i++)
			{
				Vector3 a = path.Nodes[i - 1], ab = path.Nodes[i] - a;
				float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude) : 0f;
				min = Mathf.Min(min, Vector3.Distance(point, a + ab * t));
			}
			return min;
		}

		public IEnumerable<MergeNode> MergeNodesInQueue()
		{
			var nodes = queue.ToArray();
			queue.Clear();
			return nodes;
		}

		public void Clear()
		{
			queue.Clear();
			DiscardedSources.Clear();
		}
	}
}
