/*
 * Contract that asynchronously supplies a navigation graph for the given settings.
 */
using Cysharp.Threading.Tasks;
using Systems.ExitPaths.Graphs;

namespace Systems.ExitPaths.Controller
{
    public interface IGraphController
    {
        UniTask<INavigationGraphAsync> GetGraphAsync(NavigationGraphSettings settings);
    }
}
