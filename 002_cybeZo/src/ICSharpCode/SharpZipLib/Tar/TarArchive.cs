/*
 * Callback signature that reports a text message about one tar entry.
 */
namespace ICSharpCode.SharpZipLib.Tar
{
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
