/*
 * Contract that maps file and directory names to transformed names.
 */
namespace ICSharpCode.SharpZipLib.Core
{
    public interface INameTransform
    {
        string TransformFile(string name);

        string TransformDirectory(string name);
    }
}
