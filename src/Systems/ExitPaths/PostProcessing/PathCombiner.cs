/*
 * Redirects one exit path to end where another ends. The modified path's last node is swapped for
 * the base path's last node, and its search and A* path are kept. The new result starts at the
 * search's source position.
 */
namespace Systems.ExitPaths.PostProcessing
{
	using System.Collections.Generic;
	using System.Linq;
	using Paths;

	public static class PathCombiner
	{
		public static ExitPath AdjustedPath(ExitPath basePath, ExitPath pathToModify)
		{
			var pathToModifyPositions = pathToModify.Nodes.ToList();
			pathToModifyPositions.Remove(pathToModifyPositions.Last());
			pathToModifyPositions.Add(basePath.Nodes.Last());
			var pathResult = new PathResult(pathToModify.PathResult.AstarPath, new ImmutablePath(pathToModifyPositions), pathToModify.Search.GetSource().GetPosition(), pathToModifyPositions.Last());
			return new ExitPath(pathToModify.Search, pathResult);
		}
	}
}
