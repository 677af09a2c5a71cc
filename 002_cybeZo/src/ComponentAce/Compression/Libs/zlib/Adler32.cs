/*
 * Computes the Adler-32 checksum of a byte range, continuing from a previous checksum so a long
 * stream can be fed in several calls. The two running sums are packed into one value as the input
 * and output of each call.
 */
namespace ComponentAce.Compression.Libs.zlib
{
	/// <summary>
	/// This class calculate Adler32 check sum
	/// there is no reason to use this in your code!!!
	/// </summary>
	sealed internal class Adler32
	{
	  // largest prime smaller than 65536
	  const int BASE = 65521; 
	  // NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
	  const int NMAX = 5552;

		public Adler32()
		{

		}
		

	  /// <summary>
	  /// Takes the checksum so far (1 for a fresh start) and returns the updated one after len
	  /// bytes starting at index.
	  /// </summary>
	  internal long adler32(long adler, byte[] buf, int index, int len) 
	  {
		// A null buffer gives 1, the starting value of Adler-32.
		if(buf == null) return 1L;
		  
	    // The low 16 bits hold s1, the sum of the bytes; the high 16 bits hold s2, the sum of the
	    // running s1 values.
	    long s1 = (adler & 0xffff);
	    long s2 = ((adler >> 16) & 0xffff);

	    int k;

	    while (len > 0) 
	    {
	      // Bytes are taken in chunks of at most NMAX, with both sums reduced after each chunk;
	      // for example, len 6000 gives one chunk of 5552 and one of 448.
	      k = len < NMAX ? len : NMAX;
	      len -= k;
	      // Sixteen bytes are unrolled per pass, and the do-while below handles the 0 to 15 bytes
	      // left over.
	      while (k >= 16)
	      {
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        s1 +=(long)(buf[index++] & 0xff); s2 += s1; 
			
	        k-=16;
	      }
	      if (k != 0)
	      {
	        do
	        {
		      s1 +=(long)(buf[index++] & 0xff); s2 += s1;
	        }
	        while (--k!=0);
	      }
	      s1 %= BASE;
	      s2 %= BASE;
	    }
	    // Trace: buf {1,2} with adler 1 gives s1=4 and s2=6, so the result is (6<<16)|4 = 393220.
	    return (s2 << 16) | s1;
	  }
	}
}
