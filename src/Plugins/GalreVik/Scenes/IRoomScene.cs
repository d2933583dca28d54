using Plugins.GalreVik.Scenes.Rooms;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    /// A scene that is a room the user can switch to: a room of the catalogue or an imported box room.
    /// </summary>
    public interface IRoomScene : IScene, IRoomLocator
    {
    }
}
