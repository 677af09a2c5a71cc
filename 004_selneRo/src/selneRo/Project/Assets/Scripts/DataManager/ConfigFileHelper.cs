using System.IO;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// File chores for the locally cached config and texture files.
    /// </summary>
    public static class ConfigFileHelper
    {
        /// <summary>
        /// Deletes the file at path if it is there.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
