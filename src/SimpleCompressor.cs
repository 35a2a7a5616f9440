using Ionic.Zlib;

/// <summary>
/// Byte compression for locally stored data.
/// </summary>
public static class SimpleCompressor
{
	/// <summary>
	/// Raw deflate, with no header and no checksum.
	/// </summary>
	public static class Unchecked
	{
		public static byte[] Compress(byte[] data)
		{
			return DeflateStream.CompressBuffer(data);
		}

		public static byte[] Decompress(byte[] data)
		{
			return DeflateStream.UncompressBuffer(data);
		}
	}
}
