/*
 * Custom material options in the box importer namespace: None or Glass.
 */
namespace Plugins.GalreVik.BoxImporter
{
    public enum CustomMaterial
    {
        None,
        Glass
    }
}
