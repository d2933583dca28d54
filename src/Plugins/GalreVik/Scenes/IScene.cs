/*
 * Contract exposing a scene's display name and its identifier.
 */
namespace Plugins.GalreVik.Scenes
{
    public interface IScene
    {
        string GetDisplayName();
        string GetIdentifier();
    }
}
