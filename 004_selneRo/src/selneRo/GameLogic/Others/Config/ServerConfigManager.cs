using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others.Config
{
    /// <summary>
    /// Tables the game server hands out by config id (prices, rewards…). A requested table is
    /// kept as the server's JSON; GetConfigData reads it into the caller's type, and
    /// onReceiveCallback is told the id when it arrives.
    /// </summary>
    public class ServerConfigManager : TSingleton<ServerConfigManager>, IDisposable
    {
        public UnityAction<int> onReceiveCallback = null;

        private Dictionary<int, string> m_configs = new Dictionary<int, string>();

        public ServerConfigManager()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_CONFIG, _OnConfig);
        }

        /// <summary>
        /// Asks for the table; with bForce false a table already here is told again at once
        /// instead of being asked for.
        /// </summary>
        public void RequestConfig(int type, bool bForce = true)
        {
            if (!bForce && m_configs.ContainsKey(type))
            {
                if (onReceiveCallback != null)
                {
                    onReceiveCallback(type);
                }
                return;
            }
            JsonData req = new JsonData();
            req["type"] = type;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_CONFIG, req);
        }

        /// <summary>
        /// The table as T, or null while it has not arrived.
        /// </summary>
        public T GetConfigData<T>(int type) where T : class
        {
            string json;
            if (!m_configs.TryGetValue(type, out json))
            {
                return null;
            }
            return JsonMapper.ToObject<T>(json);
        }

        /// <summary>
        /// {type, data:{...}}.
        /// </summary>
        private void _OnConfig(JsonData data)
        {
            int type = (int)data["type"];
            m_configs[type] = data["data"].ToJson();
            if (onReceiveCallback != null)
            {
                onReceiveCallback(type);
            }
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_CONFIG, _OnConfig);
            m_configs.Clear();
        }
    }
}
