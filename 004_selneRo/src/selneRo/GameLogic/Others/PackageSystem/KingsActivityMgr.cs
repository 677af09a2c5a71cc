using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>Kings (free skin) activities: pages, entry states and the claim request.</summary>
    public class KingsActivityMgr
    {
        public const int MSG_KINGS_ACTIVITY = 5201;
        public const int MSG_GET_KING_SKIN = 5202;

        public Dictionary<int, KingsActivityPage> pageDict = new Dictionary<int, KingsActivityPage>();
        public event Action<int> activityInfoChanged;

        private Dictionary<int, KingsActivityInfo> m_infoDict = new Dictionary<int, KingsActivityInfo>();

        public KingsActivityMgr()
        {
            HallRequest.Listen(MSG_KINGS_ACTIVITY, OnActivityList);
            HallRequest.Listen(MSG_GET_KING_SKIN, OnActivityState);
        }

        public void Clear()
        {
            HallRequest.Unlisten(MSG_KINGS_ACTIVITY, OnActivityList);
            HallRequest.Unlisten(MSG_GET_KING_SKIN, OnActivityState);
            pageDict.Clear();
            m_infoDict.Clear();
        }

        public KingsActivityInfo GetInfoByID(int id)
        {
            KingsActivityInfo info;
            return m_infoDict.TryGetValue(id, out info) ? info : null;
        }

        public void RequestGetKingSkin(int heroID)
        {
            JsonData body = HallRequest.NewBody();
            body["heroID"] = heroID;
            HallRequest.Send(MSG_GET_KING_SKIN, body);
        }

        public void OnActivityList(JsonData data)
        {
            pageDict.Clear();
            m_infoDict.Clear();
            foreach (JsonData p in HallRequest.GetList(data, "pages"))
            {
                KingsActivityPage page = new KingsActivityPage();
                page.page = HallRequest.GetInt(p, "page");
                page.menu = HallRequest.GetString(p, "menu");
                page.desc = HallRequest.GetString(p, "desc");
                page.beginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "beginTime"));
                page.endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "endTime"));
                foreach (JsonData a in HallRequest.GetList(p, "list"))
                {
                    KingsActivityInfo info = new KingsActivityInfo();
                    info.ID = HallRequest.GetInt(a, "ID");
                    info.data = new KingsActivityData();
                    info.data.ID = info.ID;
                    info.data.page = page.page;
                    info.data.heroID = HallRequest.GetInt(a, "heroID");
                    info.data.skinID = HallRequest.GetInt(a, "skinID");
                    info.data.angelWeaponID = HallRequest.GetInt(a, "angelWeaponID");
                    info.state = (KingsActivityInfo.State)HallRequest.GetInt(a, "state");
                    page.activityList.Add(info);
                    m_infoDict[info.ID] = info;
                }
                pageDict[page.page] = page;
            }
        }

        /// <summary>An entry's state changed (for instance claimed).</summary>
        public void OnActivityState(JsonData data)
        {
            KingsActivityInfo info = GetInfoByID(HallRequest.GetInt(data, "ID"));
            if (info == null)
                return;
            info.state = (KingsActivityInfo.State)HallRequest.GetInt(data, "state", (int)info.state);
            if (activityInfoChanged != null)
                activityInfoChanged(info.ID);
        }
    }
}
