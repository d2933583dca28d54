namespace UnityEngine
{
    /// <summary>
    /// A readable copy of a texture: an imported texture is compressed and not readable, so it is drawn into a
    /// render texture and read back from there.
    /// </summary>
    public static class TextureExtensions
    {
        public static Texture2D DeCompress(this Texture2D source)
        {
            RenderTexture target = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
            Graphics.Blit(source, target);
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = target;
            Texture2D copy = new Texture2D(source.width, source.height);
            copy.ReadPixels(new Rect(0, 0, target.width, target.height), 0, 0);
            copy.Apply();
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(target);
            return copy;
        }
    }
}
