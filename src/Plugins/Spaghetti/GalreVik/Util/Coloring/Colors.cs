using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.Coloring
{
    /// <summary>
    /// Named colours (as in CSS) that Unity's Color lacks.
    /// </summary>
    public static class Colors
    {
        public static Color AliceBlue => new Color32(240, 248, 255, 255);
        public static Color Fuchsia => new Color32(255, 0, 255, 255);
        public static Color IndianRed => new Color32(205, 92, 92, 255);
    }
}
