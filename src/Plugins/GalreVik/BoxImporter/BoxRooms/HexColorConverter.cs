using System;
using UnityEngine;

namespace Plugins.GalreVik.BoxImporter.BoxRooms
{
    /// <summary>
    /// Reads a colour written as hex digits RRGGBB or RRGGBBAA (with or without a leading '#').
    /// </summary>
    public static class HexColorConverter
    {
        public static Color hexToColor(string hex)
        {
            hex = (hex ?? "").TrimStart('#');
            Func<int, float> part = i => i + 2 <= hex.Length ? Convert.ToByte(hex.Substring(i, 2), 16) / 255f : 1f;
            return new Color(part(0), part(2), part(4), part(6));
        }
    }
}
