using System;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.ConfigFile;

namespace Assets.GameScripts.Others
{
    /// <summary>
    /// Keeps the config files the game server handed out in step with the installed client: when the
    /// client's version is not the one the kept files were fetched with, they are deleted, so that the
    /// next requests fetch them anew.
    /// </summary>
    public class ClientVersionController : TSingleton<ClientVersionController>, IDisposable
    {
        private const string CONFIG_VERSION_KEY = "ClientConfigFileVersion";

        public void CheckConfigFile()
        {
            string version = Device.getVersion();
            if (PlayerPrefs.GetString(CONFIG_VERSION_KEY, string.Empty) != version)
            {
                TSingleton<ServerConfigFileManager>.GetInstance().ClearConfigFile();
                PlayerPrefs.SetString(CONFIG_VERSION_KEY, version);
                PlayerPrefs.Save();
            }
        }

        public void Dispose()
        {
            // Holds nothing between calls.
        }
    }
}
