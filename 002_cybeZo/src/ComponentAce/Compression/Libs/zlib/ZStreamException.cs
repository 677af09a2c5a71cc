/*
 * Exception type for zlib stream errors: an IOException with an optional message.
 */
using System;
using System.IO;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZStreamException : IOException
    {
        public ZStreamException()
            : base() { }
        public ZStreamException(String s)
            : base(s) { }
    }

}
