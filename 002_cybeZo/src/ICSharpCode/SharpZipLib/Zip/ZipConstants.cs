/*
 * Zip64 modes, and compression method ids numbered as in the zip format's method field.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
    public enum UseZip64
    {
        Off,
        On,
        Dynamic,
    }

    public enum CompressionMethod
    {
        Stored = 0,
        Deflated = 8,
        Deflate64 = 9,
        BZip2 = 11,
        WinZipAES = 99,
    }
}
