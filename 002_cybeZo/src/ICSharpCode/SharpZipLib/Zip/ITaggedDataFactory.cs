/*
 * Contract that builds tagged data from a tag and a byte range.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
    interface ITaggedDataFactory
    {
        ITaggedData Create(short tag, byte[] data, int offset, int count);
    }
}
