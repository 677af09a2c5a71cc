/*
 * Deflate strategy choices, with values zero through two set explicitly.
 */
namespace ICSharpCode.SharpZipLib.Zip.Compression
{
    public enum DeflateStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
