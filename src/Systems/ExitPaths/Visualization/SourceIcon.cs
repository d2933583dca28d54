using JetBrains.Annotations;
using Zenject;

namespace Systems.ExitPaths.Visualization
{
    // Marks a source that has no valid path to an exit.
    public class SourceIcon : AnchoredIcon
    {
        [UsedImplicitly]
        public class Pool : MonoMemoryPool<SourceIcon> { }
    }
}
