using UnityEngine;

namespace Plugins.GalreVik.Util.Rendering
{
    /// <summary>
    ///     Rescales a texture in place, each new pixel blended from the four nearest old ones.
    /// </summary>
    public static class TextureScale
    {
        public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
        {
            int oldWidth = tex.width, oldHeight = tex.height;
            Color[] oldPixels = tex.GetPixels();
            var newPixels = new Color[newWidth * newHeight];
            float ratioX = newWidth > 1 ? (oldWidth - 1f) / (newWidth - 1) : 0f;
            float ratioY = newHeight > 1 ? (oldHeight - 1f) / (newHeight - 1) : 0f;

            for (int y = 0; y < newHeight; y++)
            {
                float sy = y * ratioY;
                int y0 = (int)sy, y1 = Mathf.Min(y0 + 1, oldHeight - 1);
                for (int x = 0; x < newWidth; x++)
                {
                    float sx = x * ratioX;
                    int x0 = (int)sx, x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                    Color bottom = Color.LerpUnclamped(oldPixels[y0 * oldWidth + x0], oldPixels[y0 * oldWidth + x1], sx - x0);
                    Color top = Color.LerpUnclamped(oldPixels[y1 * oldWidth + x0], oldPixels[y1 * oldWidth + x1], sx - x0);
                    newPixels[y * newWidth + x] = Color.LerpUnclamped(bottom, top, sy - y0);
                }
            }

            tex.Reinitialize(newWidth, newHeight);
            tex.SetPixels(newPixels);
            tex.Apply();
        }
    }
}
