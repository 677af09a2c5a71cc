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
    /// Team invitations received: kept in arrival order until answered or out of date, plus the
    /// team I answered (its leader and whether I agreed).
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
        /// <summary>Leader of the team I am answering or in.</summary>
        public int CurTeamnerId;
        /// <summary>The friend whose answer came last.</summary>
        public int CurResponseFriendId;
        public bool InviteResponseAgree;

        public MsgInviteDataMgr()
        {
            HallRequest.Listen(MSG_INVITE_NOTIFY, OnInviteNotify);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, _OnUIResponseInvite);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_INVITE_NOTIFY, OnInviteNotify);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_RequestResponseInvite, _OnUIResponseInvite);
            m_listMsgInvite.Clear();
        }

        public MsgInviteData GetDataFromIdx(int index)
        {
            if (index < 0 || index >= m_listMsgInvite.Count)
                return null;
            return m_listMsgInvite[index];
        }

        public MsgInviteData GetDataAllFromCharId(int charId)
        {
            return m_listMsgInvite.Find(d => d._teamnerId == charId);
        }

        /// <summary>Removes the first invitation from the player.</summary>
        public void RemoveMsg(int charId)
        {
            int index = m_listMsgInvite.FindIndex(d => d._teamnerId == charId);
            if (index >= 0)
                m_listMsgInvite.RemoveAt(index);
        }

        /// <summary>Removes every invitation from the player.</summary>
        public void RemoveMsgAllList(int charId)
        {
            m_listMsgInvite.RemoveAll(d => d._teamnerId == charId);
        }

        public void ClearOutTimeInfo()
        {
            float now = Time.realtimeSinceStartup;
            m_listMsgInvite.RemoveAll(d => now - d.receiveTime > INVITE_KEEP_TIME);
        }

        /// <summary>An invitation came; a newer one from the same player replaces the older.</summary>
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
            RemoveMsgAllList(msg._teamnerId);
            m_listMsgInvite.Add(msg);
        }
    }
}
