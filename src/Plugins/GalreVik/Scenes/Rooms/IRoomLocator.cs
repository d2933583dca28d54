/*
 * Contract for fetching a Room and destroying it.
 */
namespace Plugins.GalreVik.Scenes.Rooms
{
    public interface IRoomLocator
    {
        Room GetRoom();
        void DestroyRoom();
    }
}
