/*
 * Describes a candidate join between two exit paths. It holds each path with the node index where
 * the join would happen, plus shortcuts to each path's source.
 */
namespace Systems.ExitPaths.PostProcessing
{
	using Paths;
	using Behaviours;

	public struct PossibleMerge
	{
		public readonly ExitPath FirstPath;
		public readonly int NodeIndexFirstPath;
		public readonly ExitPath SecondPath;
		public readonly int NodeIndexSecondPath;

		public PossibleMerge(ExitPath firstPath, int nodeIndexFirstPath, ExitPath secondPath, int nodeIndexSecondPath)
		{
			FirstPath = firstPath;
			NodeIndexFirstPath = nodeIndexFirstPath;
			SecondPath = secondPath;
			NodeIndexSecondPath = nodeIndexSecondPath;
		}

		public Source FirstSource
		{
			get { return FirstPath.Source; }
		}

		public Source SecondSource
		{
			get { return SecondPath.Source; }
		}
	}
}
