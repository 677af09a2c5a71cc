// Stand-in for the LZMA SDK's CRC class: the CRC-32 (IEEE 802.3) of a byte range, computed by
// System.IO.Hashing.
using System;
using System.IO.Hashing;

namespace SevenZip
{
	public class CRC
	{
		public static uint CalculateDigest(byte[] data, uint offset, uint size)
		{
			return Crc32.HashToUInt32(new ReadOnlySpan<byte>(data, (int)offset, (int)size));
		}
	}
}
