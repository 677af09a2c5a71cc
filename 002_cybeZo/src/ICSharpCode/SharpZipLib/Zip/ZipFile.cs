/*
 * Contracts for testing and updating zip archives: test strategy and stage values, a result
 * callback, sources of entry data streams, and archive storage. IArchiveStorage reports its
 * FileUpdateMode and provides temporary output, conversion of that output to a final stream,
 * temporary copies of a stream and direct-update streams.
 */
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
    public enum TestStrategy
    {
        FindFirstError,
        FindAllErrors,
    }

    public enum TestOperation
    {
        Initialising,
        EntryHeader,
        EntryData,
        EntryComplete,
        MiscellaneousTests,
        Complete,
    }

    public delegate void ZipTestResultHandler(TestStatus status, string message);

    public enum FileUpdateMode
    {
        Safe,
        Direct,
    }

    public interface IStaticDataSource
    {
        Stream GetSource();
    }

    public interface IDynamicDataSource
    {
        Stream GetSource(ZipEntry entry, string name);
    }

    public interface IArchiveStorage
    {
        FileUpdateMode UpdateMode { get; }

        Stream GetTemporaryOutput();

        Stream ConvertTemporaryToFinal();

        Stream MakeTemporaryCopy(Stream stream);

        Stream OpenForDirectUpdate(Stream stream);

        void Dispose();
    }
}
