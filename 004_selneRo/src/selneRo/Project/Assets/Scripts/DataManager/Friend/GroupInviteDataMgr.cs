using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;

namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>
    /// The team being formed for a group match: its mode, whether I lead it, the invite state of
    /// each friend (the invites I send and their answers) and the non-friend players the server reports in the team;
    /// the team's requests (my start as its owner, my ready as a member, my leaving it, the owner's kick) go to the game
    /// server, whose notices of them are told to the team panels.
    /// </summary>
    public class GroupInviteDataMgr : TSingleton<GroupInviteDataMgr>, IDisposable
    {
        public const int MSG_INTEAM_PLAYER_INFO = 6001;
        public const int MSG_INVITE_GROUP = 6004;
        public const int MSG_GROUP_START = 6005;
        public const int MSG_GROUP_READY = 6006;
        public const int MSG_EXIT_GROUP = 6007;
        public const int MSG_GROUP_KICK = 6008;

        public enum eInviteState
        {
            eInviteState_NULL = 0,
            Inviting = 1,
            Waiting = 2, eInviteState_Waiting = 2,
            Accept = 3, eInviteState_Accept = 3,
            eInviteState_Refuse = 4,
        }

        /// <summary>Where an invite to one friend stands.</summary>
        public class InviteFriendStateInfo
        {
            public int friendId;
            public eInviteState state;
        }

        /// <summary>A team member who is not my friend.</summary>
        public class InTeamPlayerInfo
        {
            public int charId;
            public int serverId;
            public string name = string.Empty;
            public int headId;
            public int headFrame;
            public int countryID;
            public bool isReady;
            public int corpsIconID;
            public int corpsServerID;
        }

        public bool isOwner;
        public bool IsStartGroup2v2;
        public CombatMapMode CurSelGroupMode;
        public int CurClickReadyCharId;
        public Dictionary<int, InTeamPlayerInfo> DictInTeamPlayerInfo = new Dictionary<int, InTeamPlayerInfo>();

        private Dictionary<int, InviteFriendStateInfo> m_stateDict = new Dictionary<int, InviteFriendStateInfo>();

        public GroupInviteDataMgr()
        {
            HallRequest.Listen(MSG_INTEAM_PLAYER_INFO, OnInTeamPlayerInfo);
            HallRequest.Listen(MSG_INVITE_GROUP, OnInviteResult);
            HallRequest.Listen(MSG_GROUP_START, OnGroupStart);
            HallRequest.Listen(MSG_GROUP_READY, OnGroupReady);
            HallRequest.Listen(MSG_EXIT_GROUP, OnExitGroup);
            HallRequest.Listen(MSG_GROUP_KICK, OnGroupKick);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_INVITE_FRIEND, _OnRequestInvite);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_GROUP_START, _OnRequestStart);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_GROUP_READY, _OnRequestReady);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_EXIT_GROUP, _OnRequestExit);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_KICK_PLAYER, _OnRequestKick);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_INTEAM_PLAYER_INFO, OnInTeamPlayerInfo);
            HallRequest.Unlisten(MSG_INVITE_GROUP, OnInviteResult);
            HallRequest.Unlisten(MSG_GROUP_START, OnGroupStart);
            HallRequest.Unlisten(MSG_GROUP_READY, OnGroupReady);
            HallRequest.Unlisten(MSG_EXIT_GROUP, OnExitGroup);
            HallRequest.Unlisten(MSG_GROUP_KICK, OnGroupKick);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_INVITE_FRIEND, _OnRequestInvite);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_GROUP_START, _OnRequestStart);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_GROUP_READY, _OnRequestReady);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_EXIT_GROUP, _OnRequestExit);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_KICK_PLAYER, _OnRequestKick);
            ClearData();
        }

        /// <summary>The owner's start of the team's match, with the modes CombatDataRemoteManager holds (as a match request).</summary>
        private void _OnRequestStart(object param)
        {
            CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
            JsonData body = HallRequest.NewBody();
            body["mapMode"] = (int)combat.MapMode;
            body["teamMode"] = (int)combat.TeamMode;
            body["playerMode"] = (int)combat.PlayerNumberMode;
            HallRequest.Send(MSG_GROUP_START, body);
        }

        /// <summary>A member's ready in the team of that id.</summary>
        private void _OnRequestReady(object param)
        {
            JsonData body = HallRequest.NewBody();
            body["teamID"] = (int)param;
            HallRequest.Send(MSG_GROUP_READY, body);
        }

        /// <summary>I leave my team (the team screens' return, confirmed).</summary>
        private void _OnRequestExit(object param)
        {
            HallRequest.Send(MSG_EXIT_GROUP, HallRequest.NewBody());
        }

        /// <summary>The owner puts the player of that char id out of the team.</summary>
        private void _OnRequestKick(object param)
        {
            JsonData body = HallRequest.NewBody();
            body["charID"] = (int)param;
            HallRequest.Send(MSG_GROUP_KICK, body);
        }

        /// <summary>{result (0 the team's match is asked for)}: told to the team panels.</summary>
        public void OnGroupStart(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_START, HallRequest.GetInt(data, "result"));
        }

        /// <summary>{charID, result (1 ready)}: the member who is ready, told to the team panels.</summary>
        public void OnGroupReady(JsonData data)
        {
            CurClickReadyCharId = HallRequest.GetInt(data, "charID");
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_READY, HallRequest.GetInt(data, "result"));
        }

        /// <summary>{charID}: the player who left the team (its owner: the team is no more).</summary>
        public void OnExitGroup(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_EXIT, HallRequest.GetInt(data, "charID"));
        }

        /// <summary>{charID}: the player put out of the team.</summary>
        public void OnGroupKick(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_GROUP_KICK, HallRequest.GetInt(data, "charID"));
        }

        /// <summary>A friend invited to my team (GroupModeInfo: the friend, the team's map and team modes).</summary>
        private void _OnRequestInvite(object param)
        {
            GroupModeInfo info = (GroupModeInfo)param;
            JsonData body = HallRequest.NewBody();
            body["charID"] = info.CharID;
            body["mapMode"] = (int)info.MapMode;
            body["teamMode"] = (int)info.TeamMode;
            HallRequest.Send(MSG_INVITE_GROUP, body);
        }

        /// <summary>
        /// {charID, result (1 the friend joined my team, 0 refused)}: the friend's invite state, told to the team panels
        /// by the friend (NotifyInviteGroupResult) and as the invite's result.
        /// </summary>
        public void OnInviteResult(JsonData data)
        {
            int charId = HallRequest.GetInt(data, "charID");
            int result = HallRequest.GetInt(data, "result");
            GetStateInfoFromCharId(charId).state = result == 1 ? eInviteState.Accept : eInviteState.eInviteState_Refuse;
            TSingleton<MsgInviteDataMgr>.GetInstance().CurResponseFriendId = charId;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyInviteGroupResult, charId);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.RES_INVITE_RESULT, result);
        }

        public void SetInviteFriendState(InviteFriendStateInfo info)
        {
            if (info == null)
                return;
            m_stateDict[info.friendId] = info;
        }

        /// <summary>A friend not invited yet has the NULL state.</summary>
        public InviteFriendStateInfo GetStateInfoFromCharId(int charId)
        {
            InviteFriendStateInfo info;
            if (!m_stateDict.TryGetValue(charId, out info))
            {
                info = new InviteFriendStateInfo();
                info.friendId = charId;
                info.state = eInviteState.eInviteState_NULL;
                m_stateDict[charId] = info;
            }
            return info;
        }

        public void ClearData()
        {
            m_stateDict.Clear();
            DictInTeamPlayerInfo.Clear();
            CurClickReadyCharId = 0;
        }

        /// <summary>A player joined my team: kept and announced to the team panels by char id.</summary>
        public void OnInTeamPlayerInfo(JsonData data)
        {
            InTeamPlayerInfo info = new InTeamPlayerInfo();
            info.charId = HallRequest.GetInt(data, "charId");
            info.serverId = HallRequest.GetInt(data, "serverId");
            info.name = HallRequest.GetString(data, "name");
            info.headId = HallRequest.GetInt(data, "headId");
            info.headFrame = HallRequest.GetInt(data, "headFrame");
            info.countryID = HallRequest.GetInt(data, "country");
            info.isReady = HallRequest.GetBool(data, "isReady");
            info.corpsIconID = HallRequest.GetInt(data, "corpsIconID");
            info.corpsServerID = HallRequest.GetInt(data, "corpsServerID");
            DictInTeamPlayerInfo[info.charId] = info;
            GetStateInfoFromCharId(info.charId).state = eInviteState.Accept;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_INTEAM_PLAYER_INFO, info.charId);
        }
    }
}
