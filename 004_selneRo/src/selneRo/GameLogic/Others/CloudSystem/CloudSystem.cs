/*
 * Keeps the cloud store's state from the hall server's answers: the items of the current period,
 * my bought shares and the winner list. Each On handler either replaces its list or builds a
 * detail object, then raises UI events. The panels use the Find and Get queries and pass details
 * back through UpdateDetailInfo. A successful buy marks the item's key dirty until its next detail
 * is merged, which NeedUpdateItem reports. Items are matched by keyId, and my buys by showKey.
 */
using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others.CloudSystem
{
    /// <summary>
    /// The cloud store: items of the current period, my bought shares and the winners, kept from
    /// the server's answers and announced to the cloud panels.
    /// </summary>
    public class CloudSystem : TSingleton<CloudSystem>, IDisposable
    {
        public const int MSG_CLOUD_STORE_INFO = 6401;
        public const int MSG_CLOUD_BUY_LIST = 6402;
        public const int MSG_CLOUD_DETAIL = 6403;
        public const int MSG_CLOUD_AWARD_LIST = 6404;
        public const int MSG_CLOUD_BUY = 6405;

        public List<CloudItemInfo> cloudItemList = new List<CloudItemInfo>();
        public List<CloudMineItemInfo> myBuyList = new List<CloudMineItemInfo>();
        public List<CloudAwardInfo> awardList = new List<CloudAwardInfo>();

        /// <summary>
        /// Begin and end of the current period. Only OnCloudStoreInfo sets them, and it copies them
        /// into every item it reads.
        /// </summary>
        private DateTime m_periodBegin;
        private DateTime m_periodEnd;
        /// <summary>
        /// keyIds bought from successfully since their last detail merge. OnCloudStoreInfo leaves
        /// this set as it is.
        /// </summary>
        private HashSet<int> m_dirtyKeys = new HashSet<int>();

        public CloudSystem()
        {
            HallRequest.Listen(MSG_CLOUD_STORE_INFO, OnCloudStoreInfo);
            HallRequest.Listen(MSG_CLOUD_BUY_LIST, OnMyBuyList);
            HallRequest.Listen(MSG_CLOUD_DETAIL, OnDetailInfo);
            HallRequest.Listen(MSG_CLOUD_AWARD_LIST, OnAwardList);
            HallRequest.Listen(MSG_CLOUD_BUY, OnBuyResult);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_CLOUD_STORE_INFO, OnCloudStoreInfo);
            HallRequest.Unlisten(MSG_CLOUD_BUY_LIST, OnMyBuyList);
            HallRequest.Unlisten(MSG_CLOUD_DETAIL, OnDetailInfo);
            HallRequest.Unlisten(MSG_CLOUD_AWARD_LIST, OnAwardList);
            HallRequest.Unlisten(MSG_CLOUD_BUY, OnBuyResult);
            cloudItemList.Clear();
            myBuyList.Clear();
            awardList.Clear();
        }

        public CloudItemInfo GetItemInfo(int index)
        {
            // An out-of-range index gives null rather than throwing.
            if (index < 0 || index >= cloudItemList.Count)
                return null;
            return cloudItemList[index];
        }

        public int GetItemIndex(int itemId)
        {
            // Gives -1 when no item has the id; if two items share an id, the first one wins.
            return cloudItemList.FindIndex(i => i.itemId == itemId);
        }

        public CloudItemInfo FindItemInfo(int keyId)
        {
            return cloudItemList.Find(i => i.keyId == keyId);
        }

        public CloudMineItemInfo FindBuyInfo(int keyId)
        {
            // My buys carry the item's keyId in showKey, so the same key finds both records.
            return myBuyList.Find(m => m.showKey == keyId);
        }

        public int GetMyBoughtNum(CloudItemInfo item)
        {
            CloudMineItemInfo mine = item == null ? null : FindBuyInfo(item.keyId);
            return mine == null ? 0 : mine.buyNum;
        }

        /// <summary>Shares still to sell of the item.</summary>
        public int GetAwardableNum(int keyId, int itemId)
        {
            CloudItemInfo item = FindItemInfo(keyId);
            // An unknown key, or a key whose item now has another itemId, has nothing left.
            if (item == null || item.itemId != itemId)
                return 0;
            // For example, 100 shares with 30 bought leaves 70, and 120 bought is clamped to 0.
            return Math.Max(0, item.cfgMaxBuyTimes - item.hasBuyTimes);
        }

        public bool AllSoldOut(int keyId, int itemId)
        {
            CloudItemInfo item = FindItemInfo(keyId);
            // An item whose maximum is 0 or less never counts as sold out.
            return item != null && item.itemId == itemId && item.cfgMaxBuyTimes > 0 && item.hasBuyTimes >= item.cfgMaxBuyTimes;
        }

        /// <summary>The item's period has ended (its winner is drawn or its time is over).</summary>
        public bool IsPhraseOver(int keyId, int winnerId = -1)
        {
            CloudItemInfo item = FindItemInfo(keyId);
            // An item no longer in the list counts as over.
            if (item == null)
                return true;
            // A winnerId of 0 or more overrides the stored one; the default -1 uses item.winnerId.
            // Any positive winner ends the period. An endTime of zero ticks means no end time, so
            // only a winner ends such an item.
            int winner = winnerId >= 0 ? winnerId : item.winnerId;
            return winner > 0 || (item.endTime.Ticks != 0 && ServerTime.CurServerTime > item.endTime);
        }

        /// <summary>The item was bought from since its detail was last read.</summary>
        public bool NeedUpdateItem(CloudItemInfo item)
        {
            // A null item is never out of date.
            return item != null && m_dirtyKeys.Contains(item.keyId);
        }

        /// <summary>"HH:mm-HH:mm" of the current period.</summary>
        public string GetCurrTimeInterval()
        {
            // Before the first store answer both times are default DateTime values, which gives
            // "00:00-00:00".
            return m_periodBegin.ToString("HH:mm") + "-" + m_periodEnd.ToString("HH:mm");
        }

        /// <summary>Merges a detail into the item list (an unknown key is added).</summary>
        public void UpdateDetailInfo(CloudDetailInfo detail, int winnerId = -1)
        {
            if (detail == null)
                return;
            CloudItemInfo item = FindItemInfo(detail.keyId);
            if (item == null)
            {
                // A new item gets only its key here, because itemId and the costs are not in the
                // detail. Until the next store answer it does not match real itemIds in
                // GetAwardableNum or AllSoldOut.
                item = new CloudItemInfo();
                item.keyId = detail.keyId;
                cloudItemList.Add(item);
            }
            item.hasBuyTimes = detail.hasBuyTimes;
            // Same override rule as IsPhraseOver: a winnerId of 0 or more wins over the detail's
            // value.
            item.winnerId = winnerId >= 0 ? winnerId : detail.winnerId;
            // Merging clears the dirty mark that OnBuyResult set.
            m_dirtyKeys.Remove(detail.keyId);
        }

        public void OnCloudStoreInfo(JsonData data)
        {
            // The whole list is rebuilt on each store answer, so CloudItemInfo objects that panels
            // still hold are no longer in it.
            cloudItemList.Clear();
            // The answer's begin and end are seconds, turned into server DateTimes by ServerTime.
            m_periodBegin = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(data, "beginTime"));
            m_periodEnd = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(data, "endTime"));
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                CloudItemInfo item = new CloudItemInfo();
                item.keyId = HallRequest.GetInt(one, "keyId");
                item.itemId = HallRequest.GetInt(one, "itemId");
                item.costType = HallRequest.GetInt(one, "costType");
                item.costUnit = HallRequest.GetInt(one, "costUnit");
                item.cfgMaxBuyTimes = HallRequest.GetInt(one, "maxBuyTimes");
                item.cfgMaxTimesPerOne = HallRequest.GetInt(one, "maxTimesPerOne");
                item.hasBuyTimes = HallRequest.GetInt(one, "hasBuyTimes");
                item.winnerId = HallRequest.GetInt(one, "winnerId");
                item.beginTime = m_periodBegin;
                item.endTime = m_periodEnd;
                cloudItemList.Add(item);
            }
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Evt_CloudStore_Result, null);
        }

        public void OnMyBuyList(JsonData data)
        {
            // Replaced whole on each answer, not merged.
            myBuyList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                CloudMineItemInfo mine = new CloudMineItemInfo();
                mine.showKey = HallRequest.GetInt(one, "keyId");
                mine.itemId = HallRequest.GetInt(one, "itemId");
                mine.buyNum = HallRequest.GetInt(one, "buyNum");
                mine.buyStatus = HallRequest.GetInt(one, "buyStatus");
                myBuyList.Add(mine);
            }
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Evt_MyCloudBuyListInfo_Result, null);
        }

        /// <summary>
        /// The detail goes to the panels, which merge it with UpdateDetailInfo (the list panel
        /// and the detail panel listen to different events).
        /// </summary>
        public void OnDetailInfo(JsonData data)
        {
            CloudDetailInfo detail = new CloudDetailInfo();
            detail.keyId = HallRequest.GetInt(data, "keyId");
            detail.hasBuyTimes = HallRequest.GetInt(data, "hasBuyTimes");
            detail.winnerId = HallRequest.GetInt(data, "winnerId");
            // Both events carry the same detail object. Nothing is merged here, so cloudItemList
            // changes only when a panel calls UpdateDetailInfo.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Evt_CloudDetailInfo_Result, detail);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.CloudDetailInfo, detail);
        }

        public void OnAwardList(JsonData data)
        {
            awardList.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                CloudAwardInfo award = new CloudAwardInfo();
                award.period = HallRequest.GetInt(one, "period");
                award.name = HallRequest.GetString(one, "name");
                award.buyNum = HallRequest.GetInt(one, "buyNum");
                awardList.Add(award);
            }
            // The answer's keyId goes with the event so a panel can tell which item's winners
            // arrived. The kept list holds only period, name and buy count.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.CloudAwardList, HallRequest.GetInt(data, "keyId"));
        }

        /// <summary>The buy's result code (0 bought); a bought item's detail is out of date, a refused buy's error text is shown.</summary>
        public void OnBuyResult(JsonData data)
        {
            int error = HallRequest.GetInt(data, "result");
            if (error == 0)
                m_dirtyKeys.Add(HallRequest.GetInt(data, "keyId"));
            else
                UILogicManager.GetInstance().ShowErrorMessage(error);
            // Both events fire with the code in every case, 0 included, after any error text is
            // shown.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Evt_BuyCloudItem_Result, error);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.CloudBuyItemResult, error);
        }
    }
}
