/*
 * Trims an exit path to a node range and rebuilds the result around the kept positions. The
 * original search and A* path are reused.
 */
namespace Systems.ExitPaths.PostProcessing
{
	using System.Linq;
	using Paths;

	public static class PathSplitter
	{
		public static ExitPath SplittedPath(ExitPath origPath, int nodeIndexFrom, int nodeIndexTo)
		{
			int nodeCount = nodeIndexTo - nodeIndexFrom;
			if (nodeCount <= 0)
				return origPath;

			var origPathPositions = origPath.Nodes.Take(nodeIndexTo + 1).ToList();
			// With from=2 and to=5, nodes 2, 3 and 4 are kept and index 5 is left out. A
			// non-positive count returns the original path unchanged.
			origPathPositions = origPathPositions.GetRange(nodeIndexFrom, nodeCount);
			var pathResult = new PathResult(origPath.PathResult.AstarPath, new ImmutablePath(origPathPositions), origPath.Search.GetSource().GetPosition(), origPathPositions.Last());
			return new ExitPath(origPath.Search, pathResult);
		}
	}
}
