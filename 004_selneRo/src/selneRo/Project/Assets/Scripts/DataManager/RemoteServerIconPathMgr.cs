using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Where the servers keep uploaded icons: the base URL of each icon kind is the ServerInfo entry
    /// "Icon&lt;kind&gt;" of configs/ServerInfo (e.g. Icon1 for head icons).
    /// </summary>
    public class RemoteServerIconPathMgr : TSingleton<RemoteServerIconPathMgr>, IDisposable
    {
        /// <summary>
        /// The base URL of that icon kind, "" when the settings name none.
        /// </summary>
        public string GetIconPath(int iconType)
        {
            ServerInfo info;
            if (ServerInfoManager.GetInstance().GetServerInfo("Icon" + iconType, out info))
            {
                return info.Ip;
            }
            return string.Empty;
        }

        public void Dispose()
        {
        }
    }
}
