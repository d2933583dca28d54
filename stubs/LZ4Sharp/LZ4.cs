// Stand-in for LZ4Sharp (namespace LZ4Sharp): LZ4.Decompress hands on to the NuGet package K4os.Compression.LZ4
// (a self-describing LZ4 block, as LZ4Pickler writes it).
using K4os.Compression.LZ4;

namespace LZ4Sharp
{
	public static class LZ4
	{
		public static byte[] Decompress(byte[] compressed) => LZ4Pickler.Unpickle(compressed);
	}
}
