/*
 * Delegate signatures for scanning callbacks: directory and file processing, progress, file
 * completion, and failures. The two failure handlers share ScanFailureEventArgs, and the two file
 * handlers share ScanEventArgs.
 */
namespace ICSharpCode.SharpZipLib.Core
{
    public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);

    public delegate void ProcessFileHandler(object sender, ScanEventArgs e);

    public delegate void ProgressHandler(object sender, ProgressEventArgs e);

    public delegate void CompletedFileHandler(object sender, ScanEventArgs e);

    public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);

    public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);
}
