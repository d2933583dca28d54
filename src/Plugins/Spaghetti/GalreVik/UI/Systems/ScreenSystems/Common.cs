/*
 * Fullscreen mode selector; None is the enum's default value.
 */
namespace Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems
{
    public enum FullscreenType
    {
        None,
        ThreeD,
        TwoD
    }
}
