/*
 * Lets callers await A* paths on one injected navigation graph. GetPathAsync builds an AB path
 * whose completion callback resolves a completion source. It then binds that path to the graph's
 * nav graph and starts it. The batch overloads issue one such request per point pair and await
 * them all together. The decorator and graph are set once in the injecting constructor and shared
 * by every request this instance makes.
 */
namespace Systems.ExitPaths.Graphs
{
	using System;
	using Behaviours;
	using Cysharp.Threading.Tasks;
	using Paths;
	using Pathfinding;
	using UnityEngine;
	using System.Linq;
	using System.Collections.Generic;

	using Adapter;
	using JetBrains.Annotations;
	using Zenject;

	public class PathSearcher
	{
		private readonly AstarPathDecorator astarPath;
		private readonly INavigationGraphAsync graph;

		[UsedImplicitly]
		public class Factory : Zenject.Factory<INavigationGraphAsync, PathSearcher>
		{
		}

		public PathSearcher()
		{
		}

		[Inject]
		public PathSearcher(AstarPathDecorator astarPath, INavigationGraphAsync graph)
		{
			this.astarPath = astarPath;
			this.graph = graph;
		}

		public INavigationGraphAsync GetGraph()
		{
			return graph;
		}

		public async UniTask<PathResult> GetPathAsync(Vector3 from, Vector3 to)
		{
			var taskSource = new UniTaskCompletionSource<PathResult>();
			// When A* finishes, the callback copies vectorPath into an ImmutablePath and resolves
			// the task. TrySetResult ignores any second completion instead of throwing.
			var abPath = astarPath.ABPathConstruct(from, to, path =>
			{
				var immutablePath = new ImmutablePath(path.vectorPath);
				taskSource.TrySetResult(new PathResult(path, immutablePath, from, to));
			});
			// The path is bound to this searcher's graph before StartPath queues it.
			astarPath.AssignToGraph(abPath, graph.GetNavGraph());
			astarPath.StartPath(abPath);
			return await taskSource.Task;
		}

		public UniTask<PathResult[]> GetPathsAsync(Vector3 source, IEnumerable<Vector3> sinks)
		{
			return UniTask.WhenAll(sinks.Select(s => GetPathAsync(source, s)));
		}

		public UniTask<PathResult[]> GetPathsAsync(IEnumerable<Vector3> source, Vector3 sink)
		{
			return UniTask.WhenAll(source.Select(s => GetPathAsync(s, sink)));
		}

		public async UniTask<PathResult[]> GetPathsAsync(IEnumerable<Vector3> sources, IEnumerable<Vector3> sinks)
		{
			// Each source is paired with each sink in order, so 2 sources and 3 sinks give 6
			// requests. ToList starts all of them before the await.
			return await UniTask.WhenAll(sources.SelectMany(source => sinks, (source, sink) => GetPathAsync(source, sink)).ToList());
		}

		public UniTask<PathResult[]> GetPathsAsync(IEnumerable<Tuple<Vector3, Vector3>> sourceToSink)
		{
			return UniTask.WhenAll(sourceToSink.Select(tuple => GetPathAsync(tuple.Item1, tuple.Item2)));
		}

		[System.Diagnostics.Conditional("DEBUG_ABPATHSEARCH")]
		private static void Log(string msg)
		{
		}
	}
}
