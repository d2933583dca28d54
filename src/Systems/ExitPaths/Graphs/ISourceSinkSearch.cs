/*
 * Asynchronous search from a source to a sink on a navigation graph that produces an ExitPath.
 */
using Cysharp.Threading.Tasks;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Paths;

namespace Systems.ExitPaths.Graphs
{
    public interface ISourceSinkSearch
    {
        INavigationGraphAsync GetGraph();
        Source GetSource();
        Sink GetSink();
        UniTask<ExitPath> Execute();
    }
}
