using System.IO;

namespace Assets.GameScripts.Others
{
    /// <summary>
    /// File helpers for the downloaded and extracted resources; s_ifsExtractPath is where the
    /// packed resources are extracted to.
    /// </summary>
    public static class CFileManager
    {
        public static string s_ifsExtractPath = string.Empty;

        public static bool IsFileExist(string path)
        {
            return File.Exists(path);
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The file's bytes, or null when it does not exist.
        /// </summary>
        public static byte[] ReadFile(string path)
        {
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// The folder part of a path, e.g. "a/b/c.zip" gives "a/b".
        /// </summary>
        public static string GetFullDirectory(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// The file name with its extension, without the folders, e.g. "a/b/c.txt" gives "c.txt".
        /// </summary>
        public static string GetFullName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
