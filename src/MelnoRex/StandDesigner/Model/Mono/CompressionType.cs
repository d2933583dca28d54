/*
 * Chooses between two compression algorithms: LZF and LZ4.
 */
namespace MelnoRex.StandDesigner.Model.Mono
{
    public enum CompressionType
    {
        LZF,
        LZ4,
    }
}
