using Pathfinding;
using Systems.ExitPaths.Adapter;

namespace Systems.ExitPaths.Tracer
{
    // The result of a flood search from one point over a navigation graph.
    public class FloodTracer
    {
        private readonly AstarPathDecorator astarPath;
        private readonly FloodPath floodPath;

        public FloodTracer(AstarPathDecorator astarPath, FloodPath floodPath)
        {
            this.astarPath = astarPath;
            this.floodPath = floodPath;
        }
    }
}
