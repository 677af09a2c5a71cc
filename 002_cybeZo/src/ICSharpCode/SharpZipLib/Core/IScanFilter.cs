/*
 * Contract that decides whether a given name passes a filter.
 */
namespace ICSharpCode.SharpZipLib.Core
{
    public interface IScanFilter
    {
        bool IsMatch(string name);
    }
}
