/*
 * Keeps the owned gems in a dictionary keyed by instance ID, which OnGemList and OnGemAdd fill
 * from server lists and RemoveInstances or Clear empty. After every server-driven change it
 * rebuilds showGemDict with the last level filter and only then raises its events, so panels read
 * lists that are already current. A gem whose item ID has no data from GemSystem stays owned but
 * is left out of the shown lists, the type lists and the maximum level.
 */
using System;
using System.Collections.Generic;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>The gems I own (as the server lists them) and the filtered lists the gem panels show.</summary>
    public class GemItemMgr
    {
        public event Action onOwnGemCountChanged;
        public event Action<int> onOwnGemInfoChanged;
        public event Action onShowGemListChanged;
        public event Action onBuyGemOK;

        /// <summary>Owned gems of the shown level, by type (ALL holds every type).</summary>
        public Dictionary<GemItemInfo.GemType, List<GemInstanceItemInfo>> showGemDict = new Dictionary<GemItemInfo.GemType, List<GemInstanceItemInfo>>();

        private GemSystem m_dataMgr;
        private Dictionary<int, GemInstanceItemInfo> m_instanceDict = new Dictionary<int, GemInstanceItemInfo>();
        /// <summary>
        /// The last level passed to UpdateShowGemDict, reused by every rebuild; it starts at 0,
        /// which shows every level.
        /// </summary>
        private int m_showLevel;

        public GemItemMgr(GemSystem dataMgr)
        {
            m_dataMgr = dataMgr;
        }

        public GemItemInfo GetItemInfo(int itemID)
        {
            return m_dataMgr.GetItemInfo(itemID);
        }

        public GemInstanceItemInfo GetInstanceItemInfo(int instanceID)
        {
            GemInstanceItemInfo info;
            return m_instanceDict.TryGetValue(instanceID, out info) ? info : null;
        }

        /// <summary>Owned gems that fit a slot of the type (ALL takes any).</summary>
        public List<GemInstanceItemInfo> GetInstanceItemInfoList(GemItemInfo.GemType type)
        {
            List<GemInstanceItemInfo> list = new List<GemInstanceItemInfo>();
            foreach (GemInstanceItemInfo ins in m_instanceDict.Values)
            {
                GemItemInfo item = GetItemInfo(ins.itemID);
                if (item != null && (type == GemItemInfo.GemType.ALL || item.type == type))
                    list.Add(ins);
            }
            return list;
        }

        public List<GemInstanceItemInfo> GetShowGemList(GemItemInfo.GemType type)
        {
            List<GemInstanceItemInfo> list;
            // A missing type gives a new empty list that is not stored, while a present type gives
            // the stored list itself, which the next rebuild replaces.
            return showGemDict.TryGetValue(type, out list) ? list : new List<GemInstanceItemInfo>();
        }

        /// <summary>As above for a gem list tab (the tabs' GemType has the same values).</summary>
        public List<GemInstanceItemInfo> GetShowGemList(GemType type)
        {
            return GetShowGemList((GemItemInfo.GemType)(int)type);
        }

        /// <summary>Rebuilds showGemDict for a gem level (0 or below shows every level).</summary>
        public void UpdateShowGemDict(int level)
        {
            m_showLevel = level;
            // ALL is added first, so it always exists after a rebuild; other types get a list only
            // when a gem of that type passes. With level 3 a level-2 gem is skipped entirely, and
            // with level 0 every gem is kept.
            showGemDict.Clear();
            showGemDict[GemItemInfo.GemType.ALL] = new List<GemInstanceItemInfo>();
            foreach (GemInstanceItemInfo ins in m_instanceDict.Values)
            {
                GemItemInfo item = GetItemInfo(ins.itemID);
                if (item == null || (level > 0 && item.level != level))
                    continue;
                List<GemInstanceItemInfo> list;
                if (!showGemDict.TryGetValue(item.type, out list))
                {
                    list = new List<GemInstanceItemInfo>();
                    showGemDict[item.type] = list;
                }
                list.Add(ins);
                showGemDict[GemItemInfo.GemType.ALL].Add(ins);
            }
            if (onShowGemListChanged != null)
                onShowGemListChanged();
        }

        public int GetMaxLevelOfOwnGem()
        {
            int max = 0;
            foreach (GemInstanceItemInfo ins in m_instanceDict.Values)
            {
                GemItemInfo item = GetItemInfo(ins.itemID);
                if (item != null && item.level > max)
                    max = item.level;
            }
            // Returns 0 when no owned gem has item data.
            return max;
        }

        /// <summary>The whole owned list (on login).</summary>
        public void OnGemList(JsonData data)
        {
            SetStones(data);
            // The full list replaces everything, so any gem missing from it is dropped.
            m_instanceDict.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                _ReadInstance(one);
            UpdateShowGemDict(m_showLevel);
            if (onOwnGemCountChanged != null)
                onOwnGemCountChanged();
        }

        /// <summary>The gem stones I hold, which a gem list, an upgrade or a decompose answer tells (stones).</summary>
        internal static void SetStones(JsonData data)
        {
            UserData user = cybeZo.TSingleton<UserData>.GetInstance();
            user.charGemStoneCount = HallRequest.GetInt(data, "stones", user.charGemStoneCount);
        }

        /// <summary>Gems added (bought, made) or changed.</summary>
        public void OnGemAdd(JsonData data)
        {
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                GemInstanceItemInfo ins = _ReadInstance(one);
                // Each gem's change event fires before the shown lists are rebuilt, so a handler
                // that reads showGemDict at this point still sees the old lists.
                if (onOwnGemInfoChanged != null)
                    onOwnGemInfoChanged(ins.instanceID);
            }
            UpdateShowGemDict(m_showLevel);
            if (onOwnGemCountChanged != null)
                onOwnGemCountChanged();
            // onBuyGemOK runs only when the reply marks a purchase, and only after the count
            // event.
            if (HallRequest.GetBool(data, "buy") && onBuyGemOK != null)
                onBuyGemOK();
        }

        public void RemoveInstances(IEnumerable<int> instanceIDs)
        {
            // IDs that are not held are passed over, since Dictionary.Remove just returns false
            // for them.
            foreach (int id in instanceIDs)
                m_instanceDict.Remove(id);
            UpdateShowGemDict(m_showLevel);
            if (onOwnGemCountChanged != null)
                onOwnGemCountChanged();
        }

        /// <summary>
        /// Unlike the server handlers, it neither rebuilds showGemDict nor raises events, so the
        /// caller must call UpdateShowGemDict before panels can see the gem.
        /// </summary>
        public void AddInstance(GemInstanceItemInfo ins)
        {
            m_instanceDict[ins.instanceID] = ins;
        }

        public IEnumerable<GemInstanceItemInfo> GetAllInstance()
        {
            // A live view of the dictionary, so adding or removing gems while enumerating it
            // throws.
            return m_instanceDict.Values;
        }

        private GemInstanceItemInfo _ReadInstance(JsonData one)
        {
            GemInstanceItemInfo ins = new GemInstanceItemInfo();
            ins.instanceID = HallRequest.GetInt(one, "instanceID");
            ins.itemID = HallRequest.GetInt(one, "itemID");
            foreach (JsonData p in HallRequest.GetList(one, "pages"))
                ins.equipPageList.Add((int)p);
            // Indexing by instance ID replaces any earlier record of the same gem, which is how
            // OnGemAdd applies a changed gem; for example, pages [1, 3] mean the gem is equipped
            // in pages 1 and 3.
            m_instanceDict[ins.instanceID] = ins;
            return ins;
        }

        public void Clear()
        {
            // m_showLevel is kept and no event is raised; until the next rebuild, GetShowGemList
            // returns empty lists.
            m_instanceDict.Clear();
            showGemDict.Clear();
        }
    }
}
