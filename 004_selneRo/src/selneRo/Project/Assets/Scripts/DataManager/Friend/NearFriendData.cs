/*
 * Connects the near-friends panel to the hall server. The panel raises UI events carrying a
 * GprsLocation, and the handlers turn them into hall requests 8601 (join), 8602 (search) and 8603
 * (quit). The server's join answer goes straight back to the panel as a UI event carrying its
 * result. A search answer replaces m_list and tells the panel the count, after which the panel
 * reads entries by index or by char id. Dispose removes exactly the handlers the constructor
 * added.
 */
using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>
    /// Players near me: the near-friends panel reports my location (joining the server's
    /// location list) and searches; the server's answers are kept here and the panel is told
    /// the join result (1 joined) and how many players were found.
    /// </summary>
    public class NearFriendData : TSingleton<NearFriendData>, IDisposable
    {
        public const int MSG_JOIN_GPRS = 8601;
        public const int MSG_RESEARCH = 8602;
        public const int MSG_QUIT_GPRS = 8603;

        /// <summary>A player found near me; Id is -1 for none.</summary>
        public class NearFriendInfo
        {
            public int Id = -1;
            public string name = string.Empty;
            public int serverId;
            public int IconId;
            public int HeadFrame;
            public int Honor;
            public int Level;
        }

        /// <summary>A location in whole degrees.</summary>
        public class GprsLocation
        {
            public int longitude;
            public int latitude;
        }

        /// <summary>
        /// Search results in server order. Emptied on quit, by ClearData and Dispose, and at the
        /// start of every search answer.
        /// </summary>
        private List<NearFriendInfo> m_list = new List<NearFriendInfo>();

        public NearFriendData()
        {
            HallRequest.Listen(MSG_JOIN_GPRS, OnJoinGprs);
            HallRequest.Listen(MSG_RESEARCH, OnResearch);
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_RequestJoinToGprs, _OnRequestJoin);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_RequestResearch, _OnRequestResearch);
            logic.AddEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_RequestQuitGprs, _OnRequestQuit);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_JOIN_GPRS, OnJoinGprs);
            HallRequest.Unlisten(MSG_RESEARCH, OnResearch);
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_RequestJoinToGprs, _OnRequestJoin);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_RequestResearch, _OnRequestResearch);
            logic.RemoveEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_RequestQuitGprs, _OnRequestQuit);
            m_list.Clear();
        }

        public void ClearData()
        {
            m_list.Clear();
        }

        public NearFriendInfo GetNearFriendInfoFromIdx(int idx)
        {
            // An index outside the list gives a fresh placeholder with Id -1 instead of null, so
            // callers can read the entry without a range check and test its Id.
            return idx >= 0 && idx < m_list.Count ? m_list[idx] : new NearFriendInfo();
        }

        public NearFriendInfo GetNearFriendInfoFromCharId(int charId)
        {
            // Takes the first entry with that id; a miss also gives the Id -1 placeholder.
            NearFriendInfo info = m_list.Find(f => f.Id == charId);
            return info ?? new NearFriendInfo();
        }

        private static JsonData _Location(object param)
        {
            // A parameter that isn't a GprsLocation sends longitude and latitude 0.
            GprsLocation location = param as GprsLocation;
            JsonData body = HallRequest.NewBody();
            body["longitude"] = location != null ? location.longitude : 0;
            body["latitude"] = location != null ? location.latitude : 0;
            return body;
        }

        private void _OnRequestJoin(object param)
        {
            HallRequest.Send(MSG_JOIN_GPRS, _Location(param));
        }

        private void _OnRequestResearch(object param)
        {
            HallRequest.Send(MSG_RESEARCH, _Location(param));
        }

        private void _OnRequestQuit(object param)
        {
            // The list is cleared right away, since nothing listens for an answer to 8603.
            HallRequest.Send(MSG_QUIT_GPRS, HallRequest.NewBody());
            m_list.Clear();
        }

        /// <summary>{result}: 1 when my location was taken.</summary>
        public void OnJoinGprs(JsonData data)
        {
            // Only the result value is passed on, as the event argument.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyJoinToGprs, HallRequest.GetInt(data, "result"));
        }

        /// <summary>{list:[{charID, name, serverID, icon, frame, honor, level}]}.</summary>
        public void OnResearch(JsonData data)
        {
            // Old results are dropped before the new ones are read, so the list never mixes two
            // searches.
            m_list.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                NearFriendInfo info = new NearFriendInfo();
                // A player without a charID gets Id -1, the same as the placeholder.
                info.Id = HallRequest.GetInt(one, "charID", -1);
                info.name = HallRequest.GetString(one, "name");
                info.serverId = HallRequest.GetInt(one, "serverID");
                info.IconId = HallRequest.GetInt(one, "icon");
                info.HeadFrame = HallRequest.GetInt(one, "frame");
                info.Honor = HallRequest.GetInt(one, "honor");
                info.Level = HallRequest.GetInt(one, "level");
                m_list.Add(info);
            }
            // With this count, the panel can ask for indexes 0 to count − 1.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyResearch, m_list.Count);
        }
    }
}
