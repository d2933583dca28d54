using System.Linq;
using UnityEngine;

namespace Systems.ExitPaths.PostProcessing
{
	using Paths;

	// Lays the path flat on the lowest height it passes.
	public static class FlatPathModifier
	{
		public static ExitPath Apply(ExitPath path)
		{
			if (path.NodeCount == 0)
				return path;

			float y = path.Nodes.Min(n => n.y);
			var nodes = path.Nodes.Select(n => new Vector3(n.x, y, n.z));
			var result = path.PathResult;
			return new ExitPath(path.Search, new PathResult(result.AstarPath, new ImmutablePath(nodes), result.From, result.To));
		}
	}
}
