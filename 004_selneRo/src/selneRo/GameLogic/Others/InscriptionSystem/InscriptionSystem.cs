/*
 * Wraps GemSystem in the older inscription interface. Pages, owned gems, the temporary equip array
 * and page costs are read from GemSystem's managers and given back as InscriptionPage and
 * InscriptionItem. League pages, fusion, polish, batch fusion and the lent league gems are
 * requested through HallRequest, and their answers are stored here. The constructor subscribes to
 * GemSystem's page-list and own-count events and registers one handler per message ID, and Dispose
 * removes each of these one for one. Page-list listeners always get a freshly built list of
 * GemSystem pages followed by league pages, whether the change came from GemSystem or from a new
 * league page. ConsumeTempList holds the gems chosen for a pending fusion or polish and is emptied
 * when such a request succeeds, on cancel and on Dispose.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;
using selneRo.GameLogic.Others.GemSystem;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// The older gem (inscription) interface: pages and owned gems seen through GemSystem, league
    /// pages, fusion, polishing and the gems put in for fusion or polish.
    /// </summary>
    public class InscriptionSystem : TSingleton<InscriptionSystem>, IDisposable
    {
        /// <summary>
        /// Each ID is both the message sent and the message whose answer is handled; the
        /// constructor maps each one to its handler.
        /// </summary>
        public const int MSG_NEW_LEAGUE_PAGE = 5901;
        public const int MSG_FUSION = 5902;
        public const int MSG_POLISH = 5903;
        public const int MSG_MANY_POLISH = 5904;
        public const int MSG_CHOOSE_ATTR = 5905;
        public const int MSG_BATCH_FUSION = 5906;
        public const int MSG_POLISH_CONFIG = 5907;
        public const int MSG_LEAGUE_GEMS = 5908;

        /// <summary>
        /// Created by its field initializer, which runs before the constructor body, so polishMgr
        /// is already set when its handlers are registered there.
        /// </summary>
        public GemPolishMgr polishMgr = new GemPolishMgr();
        /// <summary>Batch fusion: every free (unset) gem of a level, FusionCount at a time, becomes a gem of the next
        /// level; the system itself.</summary>
        public InscriptionSystem fusionMgr
        {
            // Because this returns the same instance, fusionMgr.OnBatchFusion is this object's own
            // OnBatchFusion, and batch fusion state such as newGemsDict lives on this singleton.
            get { return this; }
        }

        /// <summary>The gems lent for league matches (league pages use these, not my own gems); the system itself.</summary>
        public InscriptionSystem leagueGemMgr
        {
            get { return this; }
        }

        /// <summary>Gems put in for the fusion or polish being prepared.</summary>
        public List<InscriptionItem> ConsumeTempList = new List<InscriptionItem>();

        /// <summary>
        /// League pages from OnNewLeaguePage, at most one per PageID; they are not part of
        /// GemSystem and are appended after its pages.
        /// </summary>
        private List<InscriptionPage> m_leaguePages = new List<InscriptionPage>();
        private UnityAction<IList<InscriptionPage>> m_pageListChanged;
        private UnityAction<bool> m_ownListChanged;
        /// <summary>
        /// Own-gem count seen at the last change event; it starts at 0, so the first change with
        /// any gem held reports an increase.
        /// </summary>
        private int m_ownCount;

        public InscriptionSystem()
        {
            GemSystem.GemSystem gem = TSingleton<GemSystem.GemSystem>.GetInstance();
            gem.pageMgr.onGemPageListChanged += _OnGemPageListChanged;
            gem.itemMgr.onOwnGemCountChanged += _OnOwnGemCountChanged;
            // Fusion and polish answers share OnFixedGem, since both report one made gem.
            HallRequest.Listen(MSG_NEW_LEAGUE_PAGE, OnNewLeaguePage);
            HallRequest.Listen(MSG_FUSION, OnFixedGem);
            HallRequest.Listen(MSG_POLISH, OnFixedGem);
            HallRequest.Listen(MSG_MANY_POLISH, polishMgr.OnManyPolish);
            HallRequest.Listen(MSG_CHOOSE_ATTR, polishMgr.OnChooseAttr);
            HallRequest.Listen(MSG_BATCH_FUSION, fusionMgr.OnBatchFusion);
            HallRequest.Listen(MSG_POLISH_CONFIG, polishMgr.OnPolishConfig);
            HallRequest.Listen(MSG_LEAGUE_GEMS, leagueGemMgr.OnLeagueGemList);
        }

        /// <summary>
        /// Removes exactly the subscriptions the constructor made and empties the put-in gems and
        /// league pages; newGemsDict, m_ownGems and FixedGemInfo are left as they are.
        /// </summary>
        public void Dispose()
        {
            GemSystem.GemSystem gem = TSingleton<GemSystem.GemSystem>.GetInstance();
            gem.pageMgr.onGemPageListChanged -= _OnGemPageListChanged;
            gem.itemMgr.onOwnGemCountChanged -= _OnOwnGemCountChanged;
            HallRequest.Unlisten(MSG_NEW_LEAGUE_PAGE, OnNewLeaguePage);
            HallRequest.Unlisten(MSG_FUSION, OnFixedGem);
            HallRequest.Unlisten(MSG_POLISH, OnFixedGem);
            HallRequest.Unlisten(MSG_MANY_POLISH, polishMgr.OnManyPolish);
            HallRequest.Unlisten(MSG_CHOOSE_ATTR, polishMgr.OnChooseAttr);
            HallRequest.Unlisten(MSG_BATCH_FUSION, fusionMgr.OnBatchFusion);
            HallRequest.Unlisten(MSG_POLISH_CONFIG, polishMgr.OnPolishConfig);
            HallRequest.Unlisten(MSG_LEAGUE_GEMS, leagueGemMgr.OnLeagueGemList);
            ConsumeTempList.Clear();
            m_leaguePages.Clear();
        }

        /// <summary>My gem pages followed by the league pages.</summary>
        public List<InscriptionPage> InscriptionPageList
        {
            get
            {
                // A new list is built on every read, with fresh wrappers for GemSystem pages but
                // the held objects themselves for league pages, so editing a league page taken
                // from this list edits the stored one.
                List<InscriptionPage> list = new List<InscriptionPage>();
                foreach (GemPageInfo page in TSingleton<GemSystem.GemSystem>.GetInstance().pageMgr.pageList)
                {
                    InscriptionPage p = new InscriptionPage();
                    p.PageID = page.pageID;
                    p.Name = page.name;
                    p.EquipInscriptions = page.slotInstanceIDArray;
                    list.Add(p);
                }
                list.AddRange(m_leaguePages);
                return list;
            }
        }

        public int[] TempEquipInscriptionArray
        {
            get { return TSingleton<GemSystem.GemSystem>.GetInstance().equipMgr.tempEquipArray; }
        }

        public void AddInscriptionPageListChangedCallBack(UnityAction<IList<InscriptionPage>> l) { m_pageListChanged += l; }
        public void RemoveInscriptionPageListChangedCallBack(UnityAction<IList<InscriptionPage>> l) { m_pageListChanged -= l; }
        /// <summary>The listener is told whether the count went up.</summary>
        public void AddPlayerOwnInscriptionListChangedListener(UnityAction<bool> l) { m_ownListChanged += l; }
        public void RemovePlayerOwnInscriptionListChangedListener(UnityAction<bool> l) { m_ownListChanged -= l; }

        public InscriptionItem GetInscriptionItemByInstanceID(int instanceID)
        {
            GemInstanceItemInfo ins = TSingleton<GemSystem.GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(instanceID);
            // An unknown instance ID gives null; a found one gives a new item with only ID and
            // InstanceID set.
            return ins == null ? null : _ToItem(ins);
        }

        /// <summary>Owned gems of a level, with or without those set in pages.</summary>
        public List<InscriptionItem> GetGemListByLevel(int level, bool includeEquip)
        {
            GemSystem.GemSystem gem = TSingleton<GemSystem.GemSystem>.GetInstance();
            List<InscriptionItem> list = new List<InscriptionItem>();
            foreach (GemInstanceItemInfo ins in gem.itemMgr.GetAllInstance())
            {
                GemItemInfo item = gem.itemMgr.GetItemInfo(ins.itemID);
                // Gems whose item ID has no item info are skipped, as are gems set in pages when
                // includeEquip is false.
                if (item == null || item.level != level || (!includeEquip && ins.isEquipped))
                    continue;
                list.Add(_ToItem(ins));
            }
            return list;
        }

        public List<int> GetInscriptionInstanceIDInInscriptionItemList(IList<InscriptionItem> items)
        {
            List<int> ids = new List<int>();
            // A null list gives an empty result; null entries are skipped and the rest keep their
            // order.
            if (items == null)
                return ids;
            foreach (InscriptionItem item in items)
            {
                if (item != null)
                    ids.Add(item.InstanceID);
            }
            return ids;
        }

        public int NewGemPageCost(int pageIndex, int costType)
        {
            return TSingleton<GemSystem.GemSystem>.GetInstance().luaMgr.CreateGemPageCost(pageIndex, costType);
        }

        public void ReqModifyInscriptionPageName(int pageID, string name)
        {
            TSingleton<GemSystem.GemSystem>.GetInstance().pageMgr.RequestModifyGemPageName(pageID, name);
        }

        /// <summary>A new league page, paid in costType, for the league at leagueIndex.</summary>
        public void ReqNewInscriptionPage(string name, int costType, int leagueIndex)
        {
            JsonData body = HallRequest.NewBody();
            body["name"] = name;
            body["costType"] = costType;
            body["leagueIndex"] = leagueIndex;
            HallRequest.Send(MSG_NEW_LEAGUE_PAGE, body);
        }

        public void ConfirmInscriptionPageModify(int pageID, bool bSend)
        {
            // The page setting is sent through GemSystem's equip manager only when bSend is true;
            // otherwise the call does nothing.
            if (bSend)
                TSingleton<GemSystem.GemSystem>.GetInstance().equipMgr.RequestUpdateGemPageSetting(pageID);
        }

        public void CancelInscriptionPageModify(int pageID, bool bNotify)
        {
            TSingleton<GemSystem.GemSystem>.GetInstance().equipMgr.CancelModify(pageID);
        }

        public void CancelTempConsumeInscription()
        {
            ConsumeTempList.Clear();
        }

        public void CancelOneTempConsumeInscription(int index)
        {
            // An index out of range is ignored rather than throwing.
            if (index >= 0 && index < ConsumeTempList.Count)
                ConsumeTempList.RemoveAt(index);
        }

        public void ReqFusionInscription(List<int> instanceIDs)
        {
            // Sends the instance IDs in the given order as the list field; the answer is handled
            // by OnFixedGem.
            JsonData body = HallRequest.NewBody();
            JsonData list = HallRequest.NewList();
            foreach (int id in instanceIDs)
                list.Add(id);
            body["list"] = list;
            HallRequest.Send(MSG_FUSION, body);
        }

        public void ReqPolishInscription(int priceType, int instanceID)
        {
            JsonData body = HallRequest.NewBody();
            body["priceType"] = priceType;
            body["instanceID"] = instanceID;
            HallRequest.Send(MSG_POLISH, body);
        }

        public void OnNewLeaguePage(JsonData data)
        {
            // Any nonzero result leaves the pages unchanged and tells no listener.
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            InscriptionPage page = new InscriptionPage();
            page.PageID = HallRequest.GetInt(data, "pageID");
            page.Name = HallRequest.GetString(data, "name");
            // The slots arrive as a JSON list and are turned into an int array for
            // EquipInscriptions.
            page.EquipInscriptions = HallRequest.GetList(data, "slots").ConvertAll(j => (int)j).ToArray();
            page.isLeague = true;
            // Removing any page with the same ID before adding keeps one entry per page, so a
            // repeated answer replaces the page rather than duplicating it; the replaced page
            // moves to the end.
            m_leaguePages.RemoveAll(p => p.PageID == page.PageID);
            m_leaguePages.Add(page);
            // Raises the same notification as a GemSystem page change, so listeners see the full
            // merged list.
            _OnGemPageListChanged();
        }

        /// <summary>The gem a fusion or polish made; the gems used up are gone.</summary>
        public void OnFixedGem(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // count is read with 1 as its fallback, so an answer without it records a single gem.
            _SetFixedGem(HallRequest.GetInt(data, "itemID"), HallRequest.GetInt(data, "count", 1));
            // The put-in gems are cleared only on success, so a failed fusion or polish keeps the
            // selection.
            ConsumeTempList.Clear();
        }

        private void _OnGemPageListChanged()
        {
            if (m_pageListChanged != null)
                m_pageListChanged(InscriptionPageList);
        }

        private void _OnOwnGemCountChanged()
        {
            // Counts by walking every instance. For example, 5 held and then 6 gives true, 6 and
            // then 4 gives false, and an unchanged count also gives false.
            int count = 0;
            foreach (GemInstanceItemInfo ins in TSingleton<GemSystem.GemSystem>.GetInstance().itemMgr.GetAllInstance())
                count++;
            bool bAdd = count > m_ownCount;
            m_ownCount = count;
            if (m_ownListChanged != null)
                m_ownListChanged(bAdd);
        }

        private static InscriptionItem _ToItem(GemInstanceItemInfo ins)
        {
            InscriptionItem item = new InscriptionItem();
            item.ID = ins.itemID;
            item.InstanceID = ins.instanceID;
            return item;
        }

        /// <summary>The gem the last fusion or polish made.</summary>
        public FixedGemParam FixedGemInfo = new FixedGemParam();

        private void _SetFixedGem(int itemID, int count)
        {
            // A new object is made each time, so anyone holding the old FixedGemInfo keeps the
            // earlier values.
            FixedGemInfo = new FixedGemParam();
            FixedGemInfo.ItemID = itemID;
            FixedGemInfo.ItemCount = count;
        }

        /// <summary>
        /// Key of the luaMgr parameter that gives how many gems of a level make one of the next
        /// level.
        /// </summary>
        public const string FusionCount = "FusionCount";

        /// <summary>
        /// Raised with the answer's level after newGemsDict has been refilled.
        /// </summary>
        public event Action<int> onBatchFusionResult;
        /// <summary>Gems the last batch fusion made: item id to count.</summary>
        public Dictionary<int, int> newGemsDict = new Dictionary<int, int>();

        /// <summary>
        /// Levels set by SetValidBatchFusionLevel; until then the list is empty and
        /// CheckBatchFusion returns nothing.
        /// </summary>
        private List<int> m_validLevels = new List<int>();

        /// <summary>Counts the free gems of a level (only levels that can go up when onlyCanUp).</summary>
        public GemBatchFusionInfo GetBatchFusionInfoByLevel(int level, bool onlyCanUp)
        {
            GemBatchFusionInfo info = new GemBatchFusionInfo();
            info.level = level;
            GemSystem.GemSystem gem = cybeZo.TSingleton<GemSystem.GemSystem>.GetInstance();
            foreach (GemInstanceItemInfo ins in gem.itemMgr.GetAllInstance())
            {
                GemItemInfo item = gem.itemMgr.GetItemInfo(ins.itemID);
                // Gems set in pages never count, whatever onlyCanUp is.
                if (item == null || item.level != level || ins.isEquipped)
                    continue;
                if (onlyCanUp && item.isMaxLevel)
                    continue;
                info.ownCount++;
            }
            int count = gem.luaMgr.GetParam(FusionCount);
            // Integer division drops the remainder: 7 free gems with FusionCount 3 give newCount
            // 2. A parameter of 0 or less gives 0 instead of dividing by zero.
            info.newCount = count > 0 ? info.ownCount / count : 0;
            return info;
        }

        /// <summary>The valid levels whose batch fusion makes something now.</summary>
        public List<int> CheckBatchFusion()
        {
            List<int> levels = new List<int>();
            foreach (int level in m_validLevels)
            {
                // onlyCanUp is true here, so gems already at max level never make a level show.
                if (GetBatchFusionInfoByLevel(level, true).newCount > 0)
                    levels.Add(level);
            }
            return levels;
        }

        /// <summary>The levels the batch fusion panel offers.</summary>
        public void SetValidBatchFusionLevel(int[] levels)
        {
            m_validLevels.Clear();
            // A null array leaves the list empty.
            if (levels != null)
                m_validLevels.AddRange(levels);
        }

        public void RequestBatchFusion(int level)
        {
            JsonData body = HallRequest.NewBody();
            body["level"] = level;
            HallRequest.Send(InscriptionSystem.MSG_BATCH_FUSION, body);
        }

        public void OnBatchFusion(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // Cleared only on success, so a failed answer keeps the previous result. A repeated
            // itemID overwrites rather than adds, so the last count wins.
            newGemsDict.Clear();
            foreach (JsonData g in HallRequest.GetList(data, "newGems"))
                newGemsDict[HallRequest.GetInt(g, "itemID")] = HallRequest.GetInt(g, "count");
            if (onBatchFusionResult != null)
                onBatchFusionResult(HallRequest.GetInt(data, "level"));
        }

        /// <summary>
        /// League gems by instance ID, filled only by OnLeagueGemList.
        /// </summary>
        private Dictionary<int, InscriptionItem> m_ownGems = new Dictionary<int, InscriptionItem>();

        public InscriptionItem GetOwnGemItem(int instanceID)
        {
            InscriptionItem item;
            return m_ownGems.TryGetValue(instanceID, out item) ? item : null;
        }

        public void OnLeagueGemList(JsonData data)
        {
            // Each answer replaces the whole set with no result check; a repeated instanceID keeps
            // its last entry.
            m_ownGems.Clear();
            foreach (JsonData g in HallRequest.GetList(data, "list"))
            {
                InscriptionItem item = new InscriptionItem();
                item.InstanceID = HallRequest.GetInt(g, "instanceID");
                item.ID = HallRequest.GetInt(g, "itemID");
                m_ownGems[item.InstanceID] = item;
            }
        }
    }
}
