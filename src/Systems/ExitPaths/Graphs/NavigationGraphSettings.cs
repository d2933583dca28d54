/*
 * Immutable settings used to create a navigation graph; AgentRadius becomes the recast graph's
 * character radius.
 */
namespace Systems.ExitPaths.Graphs
{
    public struct NavigationGraphSettings
    {
        public readonly float AgentRadius;

        public NavigationGraphSettings(float agentRadius)
        {
            AgentRadius = agentRadius;
        }
    }
}
