/*
 * Declares native compress and uncompress entry points and managed versions of both built on one
 * shared zlib stream. Each managed method resets every field of that stream, runs a single
 * Z_FINISH pass over the whole input into the caller's buffer, and returns the number of bytes
 * written, or 0 on failure. Because the stream is static and shared, calls to them must not
 * overlap.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class zip {

	[DllImport("zlib",EntryPoint="AFC01")]
	public static extern int AFC01(byte[] source, int sourceLen, byte[] outStr, int outBuffLen);
	
	[DllImport("zlib",EntryPoint="AFC02")]
	public static extern int AFC02(byte[] source, int sourceLen, byte[] outStr, int outBuffLen);

	/// <summary>
	/// "__Internal" binds to symbols linked into the app itself rather than to a separate library.
	/// </summary>
	[DllImport("__Internal",EntryPoint="Uncompress")]
	public static extern int Uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen);
	
	[DllImport("__Internal",EntryPoint="Compress")]
	public static extern int Compress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen);
	
	/// <summary>
	/// Shared by compress and uncompress; each call reassigns all input and output fields before
	/// use.
	/// </summary>
	static ComponentAce.Compression.Libs.zlib.ZStream z = new ComponentAce.Compression.Libs.zlib.ZStream();
	
	/// <summary>
	/// Compresses at the best level in one pass. If outStr is too small to hold the whole result,
	/// the stream does not reach Z_STREAM_END and the method returns 0.
	/// </summary>
	public static int compress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
	{
		z.next_in = source;
		z.next_in_index = 0;
		z.avail_in = sourceLen;
		z.total_in = 0;
		z.next_out = outStr;
		z.next_out_index = 0;
		z.avail_out = outBuffLen;
		z.total_out = 0;
		z.deflateInit(ComponentAce.Compression.Libs.zlib.zlibConst.Z_BEST_COMPRESSION);
		int error = z.deflate(ComponentAce.Compression.Libs.zlib.zlibConst.Z_FINISH);
		// Ends the deflate state before the result is checked, so it is freed on failure as well.
		z.deflateEnd();
		if(error != ComponentAce.Compression.Libs.zlib.zlibConst.Z_STREAM_END)
		{
			return 0;
		}
		
		return (int)z.total_out;
	}
	
	/// <summary>
	/// Treats any non-negative code from inflate and from inflateEnd as success and returns the
	/// number of bytes written. A negative code from either returns 0.
	/// </summary>
	public static int uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
	{
		z.next_in = source;
		z.next_in_index = 0;
		z.avail_in = sourceLen;
		z.total_in = 0;
		z.next_out = outStr;
		z.next_out_index = 0;
		z.avail_out = outBuffLen;
		z.total_out = 0;
		
		z.inflateInit();
		int error = z.inflate(ComponentAce.Compression.Libs.zlib.zlibConst.Z_FINISH);
		if(error >= 0)
		{
			error = z.inflateEnd();
			if(error >= 0)
			{
				return (int)z.total_out;
			}				
		}
		
		return 0;
	}
	
	
}
