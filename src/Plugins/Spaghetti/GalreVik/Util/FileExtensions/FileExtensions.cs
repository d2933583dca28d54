using SFB;

namespace Plugins.Spaghetti.GalreVik.Util.FileExtensions
{
    /// <summary>
    /// The file types the program opens and saves, as filters for the file dialogs.
    /// </summary>
    public static class FileExtensions
    {
        public static readonly ExtensionFilter Alvavo = new ExtensionFilter("Galmeno Project", "alvavo");
        public static readonly ExtensionFilter Box = new ExtensionFilter("Box Room", "box");
        public static readonly ExtensionFilter Texture = new ExtensionFilter("Image", "png", "jpg", "jpeg");
    }
}
