/*
 * Contract for a navigation graph wrapped around a Pathfinding NavGraph. It can be updated
 * asynchronously as a whole or within given bounds. It can also snap positions to the nearest node
 * and build a FloodTracer toward a target point.
 */
using Cysharp.Threading.Tasks;
using Pathfinding;
using Systems.ExitPaths.Tracer;
using UnityEngine;

namespace Systems.ExitPaths.Graphs
{
    public interface INavigationGraphAsync
    {
        UniTask UpdateAsync();
        UniTask UpdateAsync(Bounds b);
        UniTask<FloodTracer> GetFloodTracerAsync(Vector3 to);
        Vector3 GetNearestNodePosition(Vector3 position);
        NavGraph GetNavGraph();
        NavigationGraphSettings GetSettings();
    }
}
