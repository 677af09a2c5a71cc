using System;
using System.IO;
using UnityEngine;
using cybeZo;

namespace Assets.GameScripts.Others
{
    /// <summary>
    /// Keeps the downloaded resources (persistentDataPath/Res, see GameUpdateSystem) in step with
    /// the installed client: after a new client is installed, what was downloaded for the old one
    /// is dropped so that the shipped files and a fresh update list are used.
    /// </summary>
    public class ClientVersionController : TSingleton<ClientVersionController>, IDisposable
    {
        public const string CLIENT_CONFIG_VERSION = "CLIENT_CONFIG_VERSION";

        public void CheckConfigFile()
        {
            string version = CVersion.GetUsedResourceVersion() ?? string.Empty;
            string kept = PlayerPrefs.GetString(CLIENT_CONFIG_VERSION, string.Empty);
            if (kept == version)
            {
                return;
            }
            string resPath = Application.persistentDataPath + "/Res";
            if (kept.Length > 0 && Directory.Exists(resPath))
            {
                Directory.Delete(resPath, true);
                PlayerPrefs.DeleteKey(GameUpdateSystem.GAME_UPDATELIST_VER_OLD);
            }
            PlayerPrefs.SetString(CLIENT_CONFIG_VERSION, version);
            PlayerPrefs.Save();
        }

        public void Dispose()
        {
        }
    }
}
