/*
 * Declares an empty Zenject mono installer that adds no bindings.
 */
using Zenject;

namespace Main.Galmeno.Application.Zen.Installer.Mono.NonConfigurable
{
    public class PathfindingInstaller : MonoInstaller<PathfindingInstaller> {}
}
