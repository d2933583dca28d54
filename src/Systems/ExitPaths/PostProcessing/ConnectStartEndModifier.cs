using System.Linq;

namespace Systems.ExitPaths.PostProcessing
{
	using Paths;

	// Lets the path start at its source and end at its sink, not only at the graph's nodes nearest to them.
	public static class ConnectStartEndModifier
	{
		public static ExitPath Apply(ExitPath path)
		{
			if (path.NodeCount == 0)
				return path;

			var result = path.PathResult;
			var nodes = path.Nodes.ToList();
			if (nodes[0] != result.From)
				nodes.Insert(0, result.From);
			if (nodes[nodes.Count - 1] != result.To)
				nodes.Add(result.To);
			return new ExitPath(path.Search, new PathResult(result.AstarPath, new ImmutablePath(nodes), result.From, result.To));
		}
	}
}
