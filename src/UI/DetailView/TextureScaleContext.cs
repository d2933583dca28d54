/*
 * Names the context that a texture scale applies to.
 */
namespace UI.DetailView
{
    public enum TextureScaleContext
    {
        BOOTHIMPORTER,
        BOXIMPORTER,
        PLACEHOLDER
    }
}
