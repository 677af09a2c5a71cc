using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.RemoteScript.DataMgr
{
    /// <summary>
    /// What the servers told about themselves: the server list from the publish server (grouped
    /// by type), the chosen server and the combat server's address. The server list answer ends
    /// the server-list login step; choosing a server ends the server-select step and connects to
    /// that game server.
    /// </summary>
    public class RemoteDataMgr : TSingleton<RemoteDataMgr>, IDisposable
    {
        public enum ServerType
        {
            Recommend = 0,
            New = 1,
        }

        /// <summary>
        /// One game server of the list.
        /// </summary>
        public class ServerListInfo
        {
            public int serverID;
            public string serverName = string.Empty;
            public int state;
            public int icon;
            public ServerType type;
            public string ip = string.Empty;
            public int port;
        }

        private List<ServerListInfo> m_serverList = new List<ServerListInfo>();
        public Dictionary<ServerType, List<ServerListInfo>> serverDic = null;

        /// <summary>
        /// Index into the whole server list; -1 until a server is chosen.
        /// </summary>
        public TSimpleNotifier<int> CurrentSelectServerIndex = new TSimpleNotifier<int>(-1);

        public string CombatTcp = string.Empty;
        public string PreCombatTcp = string.Empty;
        public int CombatLoginSign;
        public int TryChangeCount;
        public int ActiveHeroInstanceId;

        public static RemoteDataMgr Instance
        {
            get { return TSingleton<RemoteDataMgr>.GetInstance(); }
        }

        public RemoteDataMgr()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_SERVER_LIST, OnServerList);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, _OnSelectServer);
        }

        /// <summary>
        /// The publish server's answer: {"servers":[{serverID, serverName, state, icon, type, ip,
        /// port}, ...]}.
        /// </summary>
        public void OnServerList(JsonData data)
        {
            m_serverList.Clear();
            serverDic = new Dictionary<ServerType, List<ServerListInfo>>();
            JsonData servers = data["servers"];
            for (int i = 0; i < servers.Count; ++i)
            {
                JsonData s = servers[i];
                ServerListInfo info = new ServerListInfo();
                info.serverID = (int)s["serverID"];
                info.serverName = (string)s["serverName"];
                info.state = (int)s["state"];
                info.icon = (int)s["icon"];
                info.type = (ServerType)(int)s["type"];
                info.ip = (string)s["ip"];
                info.port = (int)s["port"];
                m_serverList.Add(info);

                List<ServerListInfo> list;
                if (!serverDic.TryGetValue(info.type, out list))
                {
                    list = new List<ServerListInfo>();
                    serverDic.Add(info.type, list);
                }
                list.Add(info);
            }

            TSingleton<UserData>.GetInstance().LoginData.ServerListRet =
                m_serverList.Count > 0 ? LoginProcessResult.LPR_SUCCESS : LoginProcessResult.LPR_FAILED;
        }

        private void _OnSelectServer(object param)
        {
            stSelectServerParam select = (stSelectServerParam)param;
            int index = m_serverList.FindIndex(s => s.serverID == select.serverId);
            if (index < 0)
            {
                return;
            }

            CurrentSelectServerIndex.Value = index;
            TSingleton<UserData>.GetInstance().serverId = select.serverId;
            TSingleton<UserData>.GetInstance().LoginData.SelectServerRet = LoginProcessResult.LPR_SUCCESS;
            TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
        }

        public List<ServerListInfo> GetServerListByType(ServerType type)
        {
            List<ServerListInfo> list;
            if (serverDic != null && serverDic.TryGetValue(type, out list))
            {
                return list;
            }
            return new List<ServerListInfo>();
        }

        public ServerListInfo GetServerInfoByID(int serverId)
        {
            return m_serverList.Find(s => s.serverID == serverId);
        }

        /// <summary>
        /// The id of the server at that index of the list, -1 when there is none.
        /// </summary>
        public int GetServerIDByIndex(int index)
        {
            if (index < 0 || index >= m_serverList.Count)
            {
                return -1;
            }
            return m_serverList[index].serverID;
        }

        public string GetServerNameByIndex(int index)
        {
            if (index < 0 || index >= m_serverList.Count)
            {
                return string.Empty;
            }
            return m_serverList[index].serverName;
        }

        public int GetSelectServerID
        {
            get { return GetServerIDByIndex(CurrentSelectServerIndex.Value); }
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_SERVER_LIST, OnServerList);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, _OnSelectServer);
            m_serverList.Clear();
            serverDic = null;
        }
    }
}
