using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using CombatSend.LoginCombatServerSend;
using UserDataSend.LoginGameServerSend;

namespace selneRo.RemoteScript.DataMgr
{
    /// <summary>
    /// The login on the three servers and what they told about themselves: the account logs in on
    /// the publish server, which then gives the server list (grouped by type); the list ends the
    /// server-list login step, choosing a server ends the server-select step and connects to that
    /// game server, and the game and combat logins the panels build are sent on their connection.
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
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_LOGIN, OnLogin);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_SERVER_LIST, OnServerList);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_LOGIN_GAME, OnLoginGame);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_COMBAT_MATCH, OnCombatMatch);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_CANCEL_MATCH, OnCancelMatch);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_MATCH_WAIT, OnMatchWait);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_EXIT_GROUP_MATCH, OnExitGroupMatch);
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.UILogic_Login, _OnPublishLogin);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, _OnSelectServer);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.UILogic_GSLogin, _OnGameLogin);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.UILogic_Combat_Login, _OnCombatLogin);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, _OnRequestMatch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.StartGameNoSelectGoods, _OnRequestMatch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, _OnRequestMatch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.ChangeStateToOrgIndexPrepare, _OnRequestMatch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.OnSchedulePreview_StartPVP, _OnRequestMatch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.EUI_CancelCombatMatch, _OnCancelMatch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.EUI_ExitGroupMatch, _OnExitGroupMatch);
        }

        private void _OnPublishLogin(object param)
        {
            TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_PUBLISH, (int)RemoteManager.MessageId.REQ_LOGIN, (stLoginParam)param);
        }

        /// <summary>
        /// The publish server's answer to the account login: {result, accountId, sign,
        /// updateListVersion}; result 0 logs the account in and asks for the server list, any other
        /// is shown as an error. The version of the update list is kept where the dynamic update
        /// compares it with the one it last fetched (GameUpdateSystem.doUpdate).
        /// </summary>
        public void OnLogin(JsonData data)
        {
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UserData>.GetInstance().LoginData.ServerListRet = LoginProcessResult.LPR_FAILED;
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }

            UserData user = TSingleton<UserData>.GetInstance();
            user.accountId = (int)data["accountId"];
            user.sign = (string)data["sign"];
            UnityEngine.PlayerPrefs.SetInt(GlobalDefine.GAME_UPDATELIST_VER, HallRequest.GetInt(data, "updateListVersion", UnityEngine.PlayerPrefs.GetInt(GlobalDefine.GAME_UPDATELIST_VER, 0)));
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_PublicLogin, result);

            JsonData req = new JsonData();
            req["accountId"] = user.accountId;
            req["version"] = TSingleton<ServerInfoManager>.GetInstance().ClientVersion;
            TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_PUBLISH, (int)RemoteManager.MessageId.REQ_SERVER_LIST, req);
        }

        private void _OnGameLogin(object param)
        {
            TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_GAME, (int)RemoteManager.MessageId.REQ_LOGIN_GAME, (LoginGameServerData)param);
        }

        /// <summary>
        /// The game server's answer to the login: {result, combatLoginSign}; result 0 is told as
        /// Logic_ConnectGame_Success, any other is shown as an error.
        /// </summary>
        public void OnLoginGame(JsonData data)
        {
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            CombatLoginSign = (int)data["combatLoginSign"];
            // The login settles the two steps that follow the server choice: the client-update check (the
            // update type the publish server gave) and the CD-key (an account that logs in needs none).
            UserData.LoginStepData steps = TSingleton<UserData>.GetInstance().LoginData;
            steps.GameUpdateRet = TSingleton<ServerInfoManager>.GetInstance().UpdateType == UPDATE_TYPE.UPDATE_TYPE_NONE ? LoginProcessResult.LPR_FAILED : LoginProcessResult.LPR_SUCCESS;
            steps.GameActiveRet = LoginProcessResult.LPR_FAILED;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Logic_ConnectGame_Success, null);
        }

        private void _OnCombatLogin(object param)
        {
            TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_COMBAT, (int)RemoteManager.MessageId.REQ_LOGIN_COMBAT, (LoginCombatServerData)param);
        }

        /// <summary>
        /// A mode panel's match request (REQUEST_PVP_MODE; an AI room's StartGameNoSelectGoods; a mode button's
        /// UIEvent_StartPvEGame, OnSchedulePreview_StartPVP or, ranked, ChangeStateToOrgIndexPrepare): the
        /// modes CombatDataRemoteManager holds go to the game server, and the client waits for the
        /// match in the match-wait state.
        /// </summary>
        private void _OnRequestMatch(object param)
        {
            CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
            JsonData req = new JsonData();
            req["mapMode"] = (int)combat.MapMode;
            req["teamMode"] = (int)combat.TeamMode;
            req["playerMode"] = (int)combat.PlayerNumberMode;
            HallRequest.Send((int)RemoteManager.MessageId.REQ_COMBAT_MATCH, req);
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.matchWait);
        }

        /// <summary>
        /// The game server's answer to the match request: {result, waitTime}; result 0 puts the
        /// player in the queue with the wait it estimates (seconds) and shows the match-wait button,
        /// any other is shown as an error.
        /// </summary>
        public void OnMatchWait(JsonData data)
        {
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            TSingleton<MatchWaitMgr>.GetInstance().EstimatedWaitTime = (int)data["waitTime"];
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_REQUEST_COMBAT_RESULT, null);
        }

        /// <summary>
        /// The game server's answer when a match is found: {ip, port, sign, mapMode, teamMode, playerMode}; the match's
        /// modes are kept (a room's match was not asked for with them), and the client connects to that combat server
        /// (ReConnectCombat raises ConnectCombatServer) and logs in with the sign.
        /// </summary>
        public void OnCombatMatch(JsonData data)
        {
            CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
            combat.MapMode = (CombatMapMode)HallRequest.GetInt(data, "mapMode", (int)combat.MapMode);
            combat.TeamMode = (CombatTeamMode)HallRequest.GetInt(data, "teamMode", (int)combat.TeamMode);
            combat.PlayerNumberMode = (CombatPlayerNumberMode)HallRequest.GetInt(data, "playerMode", (int)combat.PlayerNumberMode);
            CombatTcp = (string)data["ip"] + ":" + (int)data["port"];
            CombatLoginSign = (int)data["sign"];
            TSingleton<RemoteManager>.GetInstance().ReConnectCombat();
        }

        /// <summary>
        /// The match-wait panel's cancel (EUI_CancelCombatMatch) goes to the game server.
        /// </summary>
        private void _OnCancelMatch(object param)
        {
            HallRequest.Send((int)RemoteManager.MessageId.REQ_CANCEL_MATCH, HallRequest.NewBody());
        }

        /// <summary>
        /// The game server's answer to the cancel: {result}; result 0 ends the wait on the match
        /// panels, any other is shown as an error.
        /// </summary>
        public void OnCancelMatch(JsonData data)
        {
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUI_ExitCombatMatch, null);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.eNotifyCancelMatch, null);
        }

        /// <summary>
        /// The match-wait panel's exit from a started 2v2 group search (EUI_ExitGroupMatch) goes to the game server.
        /// </summary>
        private void _OnExitGroupMatch(object param)
        {
            HallRequest.Send((int)RemoteManager.MessageId.REQ_EXIT_GROUP_MATCH, HallRequest.NewBody());
        }

        /// <summary>
        /// The game server's answer to the group exit, also told to the team's other members: {result, charID (the
        /// member who left the team's match search; mine when absent)}; result 0 is told to the match wait, team and
        /// selection screens (NOTIFY_GROUP_EXIT_MATCH: the search ends, my leaving returns to the hall), any other is
        /// shown as an error.
        /// </summary>
        public void OnExitGroupMatch(JsonData data)
        {
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            int charId = HallRequest.GetInt(data, "charID", TSingleton<UserData>.GetInstance().charId);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_EXIT_MATCH, charId);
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
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_LOGIN, OnLogin);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_SERVER_LIST, OnServerList);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_LOGIN_GAME, OnLoginGame);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_COMBAT_MATCH, OnCombatMatch);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_CANCEL_MATCH, OnCancelMatch);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_MATCH_WAIT, OnMatchWait);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_EXIT_GROUP_MATCH, OnExitGroupMatch);
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogic_Login, _OnPublishLogin);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, _OnSelectServer);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogic_GSLogin, _OnGameLogin);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogic_Combat_Login, _OnCombatLogin);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, _OnRequestMatch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.StartGameNoSelectGoods, _OnRequestMatch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, _OnRequestMatch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.ChangeStateToOrgIndexPrepare, _OnRequestMatch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnSchedulePreview_StartPVP, _OnRequestMatch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUI_CancelCombatMatch, _OnCancelMatch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUI_ExitGroupMatch, _OnExitGroupMatch);
            m_serverList.Clear();
            serverDic = null;
        }
    }
}
