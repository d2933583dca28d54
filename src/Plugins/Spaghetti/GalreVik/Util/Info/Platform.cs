namespace Plugins.Spaghetti.GalreVik.Util.Info
{
    /// <summary>
    /// Target platform list; Windows, being first, is the default value.
    /// </summary>
    public enum Platform { Windows, Osx, WebGL, Editor, Vr }
}
