// Stand-in for ComponentAce zlib's ZStream: the caller's buffer fields and the deflate/inflate
// calls of zlib, with the zlib format (header, deflate data, Adler-32) written and read by
// System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
	public sealed class ZStream
	{
		public byte[] next_in;
		public int next_in_index;
		public int avail_in;
		public long total_in;

		public byte[] next_out;
		public int next_out_index;
		public int avail_out;
		public long total_out;

		// Input taken so far by deflate, compressed at Z_FINISH.
		private MemoryStream m_deflateInput;
		// Compressed bytes that did not fit in next_out yet.
		private byte[] m_deflatePending;
		private int m_deflatePendingIndex;
		private int m_level;

		// Input taken so far by inflate.
		private MemoryStream m_inflateInput;

		public int deflateInit(int level)
		{
			if (level < -1 || level > zlibConst.Z_BEST_COMPRESSION)
			{
				return zlibConst.Z_STREAM_ERROR;
			}
			m_level = level;
			m_deflateInput = new MemoryStream();
			m_deflatePending = null;
			m_deflatePendingIndex = 0;
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// Takes all of avail_in. With Z_FINISH the data is compressed and written to next_out;
		/// Z_STREAM_END when all of it fitted, Z_OK when more calls are needed to take the rest.
		/// </summary>
		public int deflate(int flush)
		{
			if (m_deflateInput == null)
			{
				return zlibConst.Z_STREAM_ERROR;
			}
			_TakeInput(m_deflateInput);
			if (flush != zlibConst.Z_FINISH)
			{
				return zlibConst.Z_OK;
			}

			if (m_deflatePending == null)
			{
				MemoryStream output = new MemoryStream();
				using (ZLibStream z = new ZLibStream(output, _Level(m_level), true))
				{
					m_deflateInput.Position = 0;
					m_deflateInput.CopyTo(z);
				}
				m_deflatePending = output.ToArray();
				m_deflatePendingIndex = 0;
			}

			int n = Math.Min(avail_out, m_deflatePending.Length - m_deflatePendingIndex);
			Array.Copy(m_deflatePending, m_deflatePendingIndex, next_out, next_out_index, n);
			m_deflatePendingIndex += n;
			next_out_index += n;
			avail_out -= n;
			total_out += n;

			return m_deflatePendingIndex == m_deflatePending.Length ? zlibConst.Z_STREAM_END : zlibConst.Z_OK;
		}

		public int deflateEnd()
		{
			if (m_deflateInput == null)
			{
				return zlibConst.Z_STREAM_ERROR;
			}
			m_deflateInput = null;
			m_deflatePending = null;
			return zlibConst.Z_OK;
		}

		public int inflateInit()
		{
			m_inflateInput = new MemoryStream();
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// Takes all of avail_in. With Z_FINISH the zlib data is decoded into next_out:
		/// Z_STREAM_END when done, Z_DATA_ERROR for bad data, Z_BUF_ERROR when next_out is too
		/// small.
		/// </summary>
		public int inflate(int flush)
		{
			if (m_inflateInput == null)
			{
				return zlibConst.Z_STREAM_ERROR;
			}
			_TakeInput(m_inflateInput);
			if (flush != zlibConst.Z_FINISH)
			{
				return zlibConst.Z_OK;
			}

			m_inflateInput.Position = 0;
			try
			{
				using (ZLibStream z = new ZLibStream(m_inflateInput, CompressionMode.Decompress, true))
				{
					int n;
					while (avail_out > 0 && (n = z.Read(next_out, next_out_index, avail_out)) > 0)
					{
						next_out_index += n;
						avail_out -= n;
						total_out += n;
					}
					if (z.ReadByte() >= 0)
					{
						return zlibConst.Z_BUF_ERROR;
					}
				}
			}
			catch (InvalidDataException)
			{
				return zlibConst.Z_DATA_ERROR;
			}
			return zlibConst.Z_STREAM_END;
		}

		public int inflateEnd()
		{
			if (m_inflateInput == null)
			{
				return zlibConst.Z_STREAM_ERROR;
			}
			m_inflateInput = null;
			return zlibConst.Z_OK;
		}

		private void _TakeInput(MemoryStream into)
		{
			if (avail_in > 0)
			{
				into.Position = into.Length;
				into.Write(next_in, next_in_index, avail_in);
				next_in_index += avail_in;
				total_in += avail_in;
				avail_in = 0;
			}
		}

		private static CompressionLevel _Level(int level)
		{
			if (level == 0)
			{
				return CompressionLevel.NoCompression;
			}
			if (level >= 1 && level <= 3)
			{
				return CompressionLevel.Fastest;
			}
			if (level == zlibConst.Z_BEST_COMPRESSION)
			{
				return CompressionLevel.SmallestSize;
			}
			return CompressionLevel.Optimal;
		}
	}
}
