/*
 * Refines an exit path in two stages. First, the injected A* modifiers rewrite the underlying A*
 * path in place: start/end always, and funnel and smoothing when their flags are set. Then a fresh
 * result is rebuilt from that modified path, its ends are connected, and it is flattened. The
 * flags are public fields read on each call.
 */
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Pathfinding;
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.PostProcessing
{
	using Paths;

	[UsedImplicitly]
	public class PostProcessor
	{
		public bool Smooth;
		public bool Funnel;
		private readonly StartEndModifier startEndModifier;
		private readonly SimpleSmoothModifier smoothModifier;
		private readonly FunnelModifier funnelModifier;

		[Inject]
		public PostProcessor(StartEndModifier startEndModifier, FunnelModifier funnelModifier, SimpleSmoothModifier smoothModifier)
		{
			this.startEndModifier = startEndModifier;
			this.smoothModifier = smoothModifier;
			this.funnelModifier = funnelModifier;
		}

		public ExitPath Process(ExitPath path)
		{
			// The modifiers change the shared A* Path object, while the incoming ExitPath still
			// holds its old position snapshot. They must run before CreateFromAstarPath re-reads
			// vectorPath.
			ApplyStartEndModifier(path);
			if (Funnel)
				ApplyFunnel(path);
			if (Smooth)
				ApplySmoothing(path);

			path = CreateFromAstarPath(path);
			path = ConnectEnds(path);
			path = FlattenPath(path);
			// Wrapping again recomputes Valid from the A* completion state, so any earlier
			// SetValidity override is dropped.
			return new ExitPath(path.Search, path.PathResult);
		}

		private ExitPath CreateFromAstarPath(ExitPath path)
		{
			// This recomputes Dist and MaxDistBetweenNodes from the modified nodes while keeping
			// the original From and To.
			return new ExitPath(path.Search, new PathResult(path.PathResult.AstarPath, path.PathResult.From, path.PathResult.To));
		}

		private ExitPath FlattenPath(ExitPath path)
		{
			return FlatPathModifier.Apply(path);
		}

		private ExitPath ConnectEnds(ExitPath path)
		{
			return ConnectStartEndModifier.Apply(path);
		}

		private void ApplySmoothing(ExitPath path)
		{
			smoothModifier.Apply(path.PathResult.AstarPath);
		}

		private void ApplyFunnel(ExitPath path)
		{
			funnelModifier.Apply(path.PathResult.AstarPath);
		}

		private void ApplyStartEndModifier(ExitPath path)
		{
			startEndModifier.Apply(path.PathResult.AstarPath);
		}
	}
}
