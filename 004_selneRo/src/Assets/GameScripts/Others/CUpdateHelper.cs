using System.IO;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace Assets.GameScripts.Others
{
    /// <summary>
    /// Where the update lists and files are fetched from and how a file's CRC is written.
    /// </summary>
    public static class CUpdateHelper
    {
        /// <summary>
        /// The "Update" entry of the server settings, with a trailing slash; empty when there is
        /// none.
        /// </summary>
        public static string GetUpdateRootUrl()
        {
            ServerInfo info;
            if (!TSingleton<ServerInfoManager>.GetInstance().GetServerInfo("Update", out info) || string.IsNullOrEmpty(info.Ip))
            {
                return string.Empty;
            }
            return info.Ip.EndsWith("/") ? info.Ip : info.Ip + "/";
        }

        /// <summary>
        /// The file's CRC-32 in upper-case hex, as the update lists carry it; empty when the file
        /// does not exist.
        /// </summary>
        public static string GetCRCFullPath(string path)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            byte[] data = File.ReadAllBytes(path);
            return SevenZip.CRC.CalculateDigest(data, 0, (uint)data.Length).ToString("X");
        }
    }
}
