// Stand-in for the LZMA SDK's LZMA decoder: takes the 5 property bytes (lc/lp/pb and the
// dictionary size) and decodes a raw LZMA stream, handing the work to SharpCompress's LzmaStream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Decoder
	{
		private byte[] m_properties;

		public void SetDecoderProperties(byte[] properties)
		{
			if (properties == null || properties.Length < 5)
			{
				throw new ArgumentException("LZMA properties need 5 bytes");
			}
			if (properties[0] >= 9 * 5 * 5)
			{
				throw new ArgumentException("LZMA lc/lp/pb byte out of range");
			}
			m_properties = new byte[5];
			Array.Copy(properties, m_properties, 5);
		}

		/// <summary>
		/// Reads the LZMA data from inStream's position and writes outSize decoded bytes to
		/// outStream (up to the end marker when outSize is -1). The data's own end bounds the input,
		/// so inSize only names how much the caller holds.
		/// </summary>
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			if (m_properties == null)
			{
				throw new InvalidOperationException("SetDecoderProperties was not called");
			}
			LzmaStream lzma = new LzmaStream(m_properties, inStream, -1, outSize);
			byte[] buffer = new byte[1 << 16];
			long written = 0;
			int n;
			while ((outSize < 0 || written < outSize) && (n = lzma.Read(buffer, 0, buffer.Length)) > 0)
			{
				outStream.Write(buffer, 0, n);
				written += n;
				if (progress != null)
				{
					progress.SetProgress(inStream.Position, written);
				}
			}
			if (outSize >= 0 && written < outSize)
			{
				throw new InvalidDataException("LZMA data ended after " + written + " of " + outSize + " bytes");
			}
		}
	}
}
