using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;

namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>
    /// Team invitations received: the messages shown, kept in arrival order until answered or out of date, and every
    /// invitation (the team I join is read from it: its modes and id) until its team is left or refused; the team I
    /// answered (its leader and whether I agreed), and the server's answer to my answer.
    /// </summary>
    public class MsgInviteDataMgr : TSingleton<MsgInviteDataMgr>, IDisposable
    {
        public const int MSG_INVITE_NOTIFY = 6002;
        public const int MSG_RESPONSE_INVITE = 6003;
        /// <summary>Seconds an invitation stays.</summary>
        public const float INVITE_KEEP_TIME = 60f;

        /// <summary>One invitation.</summary>
        public class MsgInviteData
        {
            public int _teamnerId;
            public string _teamnerName = string.Empty;
            public int _teamnerIcon;
            public int _teamnerHeadFrame;
            public int _honor;
            public int _teamID = -1;
            public int _combatType = -1;
            public string _roomPassword = string.Empty;
            public CombatTeamMode teamMode;
            public CombatMapMode mapMode;
            /// <summary>Time.realtimeSinceStartup when it came.</summary>
            public float receiveTime;
        }

        public List<MsgInviteData> m_listMsgInvite = new List<MsgInviteData>();
        /// <summary>Every invitation, answered ones too.</summary>
        public List<MsgInviteData> m_listMsgInviteAll = new List<MsgInviteData>();
        /// <summary>Leader of the team I am answering or in.</summary>
        public int CurTeamnerId;
        /// <summary>The friend whose answer came last.</summary>
        public int CurResponseFriendId;
        public bool InviteResponseAgree;

        public MsgInviteDataMgr()
        {
            HallRequest.Listen(MSG_INVITE_NOTIFY, OnInviteNotify);
            HallRequest.Listen(MSG_RESPONSE_INVITE, OnResponseInvite);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, _OnUIResponseInvite);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_INVITE_NOTIFY, OnInviteNotify);
            HallRequest.Unlisten(MSG_RESPONSE_INVITE, OnResponseInvite);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, _OnUIResponseInvite);
            m_listMsgInvite.Clear();
            m_listMsgInviteAll.Clear();
        }

        public MsgInviteData GetDataFromIdx(int index)
        {
            if (index < 0 || index >= m_listMsgInvite.Count)
                return null;
            return m_listMsgInvite[index];
        }

        /// <summary>The player's invitation, answered or not.</summary>
        public MsgInviteData GetDataAllFromCharId(int charId)
        {
            return m_listMsgInviteAll.Find(d => d._teamnerId == charId);
        }

        /// <summary>Removes the first message of the player's invitations.</summary>
        public void RemoveMsg(int charId)
        {
            int index = m_listMsgInvite.FindIndex(d => d._teamnerId == charId);
            if (index >= 0)
                m_listMsgInvite.RemoveAt(index);
        }

        /// <summary>Removes the player's invitations from every invitation kept.</summary>
        public void RemoveMsgAllList(int charId)
        {
            m_listMsgInviteAll.RemoveAll(d => d._teamnerId == charId);
        }

        /// <summary>The messages out of date go, told to the invite messages.</summary>
        public void ClearOutTimeInfo()
        {
            float now = Time.realtimeSinceStartup;
            if (m_listMsgInvite.RemoveAll(d => now - d.receiveTime > INVITE_KEEP_TIME) > 0)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EInviteDel, null);
            }
        }

        /// <summary>Sends my answer to a team's invite; joining happens when the server says so.</summary>
        private void _OnUIResponseInvite(object param)
        {
            if (!(param is RequestResponseInviteSend.ResponseInviteData))
                return;
            RequestResponseInviteSend.ResponseInviteData answer = (RequestResponseInviteSend.ResponseInviteData)param;
            JsonData body = HallRequest.NewBody();
            body["teamID"] = answer.teamId;
            body["agree"] = answer.isAgree;
            HallRequest.Send(MSG_RESPONSE_INVITE, body);
        }

        /// <summary>
        /// The server's answer to my answer: {teamID, agree, result (0 done: agreed, I am in the team)}; told to the
        /// invite messages (EInviteRsp, else EInviteError) and, done, as my own response (CurResponseFriendId: me) to
        /// the team screens (TeamateResponse_Result: 1 agreed).
        /// </summary>
        public void OnResponseInvite(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            if (result != 0)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EInviteError, result);
                UILogicManager.GetInstance().ShowErrorMessage(result);
                return;
            }
            CurResponseFriendId = TSingleton<UserData>.GetInstance().charId;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EInviteRsp, result);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TeamateResponse_Result, HallRequest.GetInt(data, "agree"));
        }

        /// <summary>An invitation came; a newer one from the same player replaces the older. Told to the invite
        /// messages and the hall's invite icon.</summary>
        public void OnInviteNotify(JsonData data)
        {
            MsgInviteData msg = new MsgInviteData();
            msg._teamnerId = HallRequest.GetInt(data, "charId");
            msg._teamnerName = HallRequest.GetString(data, "name");
            msg._teamnerIcon = HallRequest.GetInt(data, "icon");
            msg._teamnerHeadFrame = HallRequest.GetInt(data, "headFrame");
            msg._honor = HallRequest.GetInt(data, "honor");
            msg._teamID = HallRequest.GetInt(data, "teamID", -1);
            msg._combatType = HallRequest.GetInt(data, "combatType", -1);
            msg._roomPassword = HallRequest.GetString(data, "roomPassword");
            msg.teamMode = (CombatTeamMode)HallRequest.GetInt(data, "teamMode");
            msg.mapMode = (CombatMapMode)HallRequest.GetInt(data, "mapMode");
            msg.receiveTime = Time.realtimeSinceStartup;
            m_listMsgInvite.RemoveAll(d => d._teamnerId == msg._teamnerId);
            RemoveMsgAllList(msg._teamnerId);
            m_listMsgInvite.Add(msg);
            m_listMsgInviteAll.Add(msg);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EInvite, null);
        }
    }
}
