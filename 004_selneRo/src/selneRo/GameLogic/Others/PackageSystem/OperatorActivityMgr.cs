using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// Operator activities: the pages and entries the server sends, entry progress, and the
    /// award claims (an award counts as got only when the server says so).
    /// </summary>
    public class OperatorActivityMgr
    {
        public const int MSG_ACTIVITY_LIST = 5301;
        public const int MSG_ACTIVITY_STATE = 5302;
        public const int MSG_GET_AWARD = 5303;
        public const int MSG_OPEN_STORY_URL = 5304;

        public Dictionary<int, OperatorActivityInfo> activityDic = new Dictionary<int, OperatorActivityInfo>();
        /// <summary>Seconds since 1970 when my player was created.</summary>
        public long createActorTime;
        /// <summary>How long the new player activities last after creation, in seconds.</summary>
        public double newPlayerHonorValidTime;

        private Dictionary<int, OperatorActivityItemInfo> m_itemDict = new Dictionary<int, OperatorActivityItemInfo>();
        private Dictionary<int, TSimpleNotifier<bool>> m_awardNotifiers = new Dictionary<int, TSimpleNotifier<bool>>();
        private UnityAction<int> m_infoChanged;
        private UnityAction m_listChanged;
        private PackageSystem m_owner;

        public OperatorActivityMgr(PackageSystem owner)
        {
            m_owner = owner;
            HallRequest.Listen(MSG_ACTIVITY_LIST, OnActivityList);
            HallRequest.Listen(MSG_ACTIVITY_STATE, OnActivityState);
            HallRequest.Listen(MSG_GET_AWARD, OnActivityState);
        }

        public void Clear()
        {
            HallRequest.Unlisten(MSG_ACTIVITY_LIST, OnActivityList);
            HallRequest.Unlisten(MSG_ACTIVITY_STATE, OnActivityState);
            HallRequest.Unlisten(MSG_GET_AWARD, OnActivityState);
            activityDic.Clear();
            m_itemDict.Clear();
        }

        /// <summary>Forgets the activities of the last login (a new one sends them again).</summary>
        public void ReInit()
        {
            activityDic.Clear();
            m_itemDict.Clear();
            foreach (TSimpleNotifier<bool> n in m_awardNotifiers.Values)
                n.Value = false;
        }

        public void AddActivityInfoChangedListener(UnityAction<int> l) { m_infoChanged += l; }
        public void RemoveActivityInfoChangedListener(UnityAction<int> l) { m_infoChanged -= l; }
        public void AddActivityListChangedListener(UnityAction l) { m_listChanged += l; }
        public void RemoveActivityListChangedCallback(UnityAction l) { m_listChanged -= l; }

        public OperatorActivityItemInfo GetItemInfoByID(int id)
        {
            OperatorActivityItemInfo info;
            return m_itemDict.TryGetValue(id, out info) ? info : null;
        }

        public List<OperatorActivityItemInfo> GetItemInfoListByPage(int page)
        {
            OperatorActivityInfo info;
            if (activityDic.TryGetValue(page, out info))
                return new List<OperatorActivityItemInfo>(info.activityItemList);
            return new List<OperatorActivityItemInfo>();
        }

        public OperatorActivityInfo GetActivityInfoByFunc(Predicate<OperatorActivityInfo> func)
        {
            foreach (OperatorActivityInfo info in activityDic.Values)
            {
                if (func(info))
                    return info;
            }
            return null;
        }

        /// <summary>Pages open now by server time (begun, not ended).</summary>
        public Dictionary<int, OperatorActivityInfo> GetValidActivityDic()
        {
            Dictionary<int, OperatorActivityInfo> dic = new Dictionary<int, OperatorActivityInfo>();
            DateTime now = ServerTime.CurServerTime;
            foreach (KeyValuePair<int, OperatorActivityInfo> pair in activityDic)
            {
                if (pair.Value.beginTime <= now && (pair.Value.endTime.Ticks == 0 || now <= pair.Value.endTime))
                    dic.Add(pair.Key, pair.Value);
            }
            return dic;
        }

        /// <summary>A page is in preheat while it is listed but has not begun yet.</summary>
        public bool IsActivityInPreheat(OperatorActivityInfo info)
        {
            return info != null && info.beginTime > ServerTime.CurServerTime;
        }

        public bool IsActivityInPreheat(int page)
        {
            OperatorActivityInfo info;
            return activityDic.TryGetValue(page, out info) && IsActivityInPreheat(info);
        }

        /// <summary>True while the page has an entry whose award can be claimed.</summary>
        public TSimpleNotifier<bool> GetActivityGetAwardNotifier(int page)
        {
            TSimpleNotifier<bool> notifier;
            if (!m_awardNotifiers.TryGetValue(page, out notifier))
            {
                notifier = new TSimpleNotifier<bool>();
                m_awardNotifiers[page] = notifier;
                _RefreshAwardNotifier(page);
            }
            return notifier;
        }

        public IEnumerable<TSimpleNotifier<bool>> GetAllAwardNotifiers()
        {
            foreach (int page in activityDic.Keys)
                GetActivityGetAwardNotifier(page);
            return m_awardNotifiers.Values;
        }

        /// <summary>A new client version shows the activity profile's red point.</summary>
        public void OpenActiveProfileWarn()
        {
            m_owner.hasGotWarn.Value = true;
        }

        public void RequestUpdateActivityState()
        {
            HallRequest.Send(MSG_ACTIVITY_STATE, HallRequest.NewBody());
        }

        public void RequestGetAward(int id)
        {
            JsonData body = HallRequest.NewBody();
            body["ID"] = id;
            HallRequest.Send(MSG_GET_AWARD, body);
        }

        public void RequestOpenStoryUrl()
        {
            HallRequest.Send(MSG_OPEN_STORY_URL, HallRequest.NewBody());
        }

        /// <summary>The whole activity list (pages, entries, awards).</summary>
        public void OnActivityList(JsonData data)
        {
            activityDic.Clear();
            m_itemDict.Clear();
            createActorTime = HallRequest.GetLong(data, "createActorTime", createActorTime);
            newPlayerHonorValidTime = HallRequest.GetLong(data, "newPlayerValidTime", (long)newPlayerHonorValidTime);
            m_owner.storyUrl = HallRequest.GetString(data, "storyUrl", m_owner.storyUrl);
            foreach (JsonData p in HallRequest.GetList(data, "pages"))
            {
                OperatorActivityInfo info = new OperatorActivityInfo();
                info.activityPage = HallRequest.GetInt(p, "page");
                info.sort = HallRequest.GetInt(p, "sort");
                info.tag = HallRequest.GetInt(p, "tag");
                info.mainTitle = HallRequest.GetString(p, "mainTitle");
                info.intro = HallRequest.GetString(p, "intro");
                info.beginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "beginTime"));
                long end = HallRequest.GetLong(p, "endTime");
                info.endTime = end > 0 ? ServerTime.GetServerTimeFromSeconds(end) : default(DateTime);
                foreach (JsonData t in HallRequest.GetList(p, "types"))
                    info.types.Add((int)t);
                foreach (JsonData e in HallRequest.GetList(p, "items"))
                {
                    OperatorActivityItemInfo item = new OperatorActivityItemInfo();
                    item.ID = HallRequest.GetInt(e, "ID");
                    item.finishNum = HallRequest.GetInt(e, "finishNum");
                    item.isGotAward = HallRequest.GetBool(e, "gotAward");
                    item.data = new OperatorActivityData();
                    item.data.ID = item.ID;
                    item.data.activityPage = info.activityPage;
                    item.data.activityType = HallRequest.GetInt(e, "activityType");
                    item.data.sort = HallRequest.GetInt(e, "sort");
                    item.data.title = HallRequest.GetString(e, "title");
                    item.data.description = HallRequest.GetString(e, "description");
                    item.data.conditionItemID = HallRequest.GetInt(e, "conditionItemID");
                    item.data.conditionCount = HallRequest.GetInt(e, "conditionCount");
                    item.data.buttonJumpType = (ButtonJumpType)HallRequest.GetInt(e, "buttonJumpType");
                    item.data.beginTime = info.beginTime;
                    item.data.endTime = info.endTime;
                    foreach (JsonData a in HallRequest.GetList(e, "awards"))
                    {
                        OperatorActivityAward award = new OperatorActivityAward();
                        award.itemID = HallRequest.GetInt(a, "itemID");
                        award.itemCount = HallRequest.GetInt(a, "itemCount");
                        award.endTime = HallRequest.GetInt(a, "endTime");
                        item.data.awardList.Add(award);
                    }
                    info.activityItemList.Add(item);
                    m_itemDict[item.ID] = item;
                }
                activityDic[info.activityPage] = info;
            }
            foreach (int page in new List<int>(m_awardNotifiers.Keys))
                _RefreshAwardNotifier(page);
            if (m_listChanged != null)
                m_listChanged();
        }

        /// <summary>Progress or claim state of one entry.</summary>
        public void OnActivityState(JsonData data)
        {
            OperatorActivityItemInfo item = GetItemInfoByID(HallRequest.GetInt(data, "ID"));
            if (item == null)
                return;
            item.finishNum = HallRequest.GetInt(data, "finishNum", item.finishNum);
            item.isGotAward = HallRequest.GetBool(data, "gotAward", item.isGotAward);
            _RefreshAwardNotifier(item.data.activityPage);
            if (m_infoChanged != null)
                m_infoChanged(item.ID);
        }

        private void _RefreshAwardNotifier(int page)
        {
            TSimpleNotifier<bool> notifier;
            if (!m_awardNotifiers.TryGetValue(page, out notifier))
                return;
            OperatorActivityInfo info;
            notifier.Value = activityDic.TryGetValue(page, out info) && info.activityItemList.Exists(i => i.isCanGet);
        }
    }
}
