/*
 * Singleton that owns the gem data. On construction it reads the gem table config into two
 * dictionaries keyed by item id, creates the sub-managers and registers each one's reply handler
 * under its message id. The managers get this object as their owner and reach the table and each
 * other through it. Dispose removes the same registrations and empties the item and page state.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using selneRo.DataManager.Gem;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Gems (inscriptions): the gem table "configs/GemData" (each gem's kind and its stone values), the gems I
    /// own, gem pages and their settings, upgrades, decomposing and hero recommendations.
    /// </summary>
    public class GemSystem : TSingleton<GemSystem>, IDisposable
    {
        /// <summary>
        /// These ids are used both for requests and for the replies registered in the constructor;
        /// the page, upgrade and recommend managers send with these same ids.
        /// </summary>
        public const int MSG_GEM_LIST = 5801;
        public const int MSG_GEM_ADD = 5802;
        public const int MSG_PAGE_LIST = 5803;
        public const int MSG_CREATE_PAGE = 5804;
        public const int MSG_MODIFY_PAGE_NAME = 5805;
        public const int MSG_OPEN_SLOT = 5806;
        public const int MSG_CHOOSE_PAGE = 5807;
        public const int MSG_UPDATE_PAGE_SETTING = 5808;
        public const int MSG_UPGRADE = 5809;
        public const int MSG_DECOMPOSE = 5810;
        public const int MSG_HERO_RECOMMEND = 5811;

        /// <summary>The gem table's reader: the system itself.</summary>
        public GemSystem dataMgr
        {
            // Returns the same object, so GetGemData and GetItemInfo can be reached through either
            // name.
            get { return this; }
        }

        /// <summary>
        /// Both dictionaries are filled only by _Init from the same records, so every id in one is
        /// also in the other.
        /// </summary>
        private Dictionary<int, GemItemInfo> m_itemDict = new Dictionary<int, GemItemInfo>();
        private Dictionary<int, GemData> m_dataDict = new Dictionary<int, GemData>();

        public GemItemMgr itemMgr;
        public GemPageMgr pageMgr;
        public GemEquipMgr equipMgr;
        public GemUpgradeMgr upgradeMgr;
        public GemDecomposeMgr decomposeMgr;
        public GemRecommendMgr recommendMgr;
        public GemLuaMgr luaMgr;

        public GemSystem()
        {
            // The table is read before the managers are created, so they can look up gems as soon
            // as they exist.
            _Init();
            itemMgr = new GemItemMgr(this);
            pageMgr = new GemPageMgr();
            equipMgr = new GemEquipMgr(this);
            upgradeMgr = new GemUpgradeMgr(this);
            decomposeMgr = new GemDecomposeMgr(this);
            recommendMgr = new GemRecommendMgr(this);
            luaMgr = new GemLuaMgr();

            // The managers must already exist here, because naming a handler on a null field such
            // as itemMgr.OnGemList throws.
            HallRequest.Listen(MSG_GEM_LIST, itemMgr.OnGemList);
            HallRequest.Listen(MSG_GEM_ADD, itemMgr.OnGemAdd);
            HallRequest.Listen(MSG_PAGE_LIST, pageMgr.OnPageList);
            HallRequest.Listen(MSG_CREATE_PAGE, pageMgr.OnCreatePage);
            HallRequest.Listen(MSG_MODIFY_PAGE_NAME, pageMgr.OnModifyPageName);
            HallRequest.Listen(MSG_OPEN_SLOT, pageMgr.OnOpenSlot);
            HallRequest.Listen(MSG_UPDATE_PAGE_SETTING, equipMgr.OnUpdatePageSetting);
            HallRequest.Listen(MSG_UPGRADE, upgradeMgr.OnUpgrade);
            HallRequest.Listen(MSG_DECOMPOSE, decomposeMgr.OnDecompose);
            HallRequest.Listen(MSG_HERO_RECOMMEND, recommendMgr.OnHeroRecommend);
        }

        public void Dispose()
        {
            // Unlisten receives new delegates for the same methods on the same objects, and C#
            // delegate equality treats these as the ones that were registered.
            HallRequest.Unlisten(MSG_GEM_LIST, itemMgr.OnGemList);
            HallRequest.Unlisten(MSG_GEM_ADD, itemMgr.OnGemAdd);
            HallRequest.Unlisten(MSG_PAGE_LIST, pageMgr.OnPageList);
            HallRequest.Unlisten(MSG_CREATE_PAGE, pageMgr.OnCreatePage);
            HallRequest.Unlisten(MSG_MODIFY_PAGE_NAME, pageMgr.OnModifyPageName);
            HallRequest.Unlisten(MSG_OPEN_SLOT, pageMgr.OnOpenSlot);
            HallRequest.Unlisten(MSG_UPDATE_PAGE_SETTING, equipMgr.OnUpdatePageSetting);
            HallRequest.Unlisten(MSG_UPGRADE, upgradeMgr.OnUpgrade);
            HallRequest.Unlisten(MSG_DECOMPOSE, decomposeMgr.OnDecompose);
            HallRequest.Unlisten(MSG_HERO_RECOMMEND, recommendMgr.OnHeroRecommend);
            itemMgr.Clear();
            pageMgr.Clear();
            equipMgr.tempEquipArray = null;
        }

        public GemData GetGemData(int itemID)
        {
            GemData data;
            // Returns null for an id not in the table, which includes every id when the config
            // failed to load.
            return m_dataDict.TryGetValue(itemID, out data) ? data : null;
        }

        public GemItemInfo GetItemInfo(int itemID)
        {
            GemItemInfo info;
            return m_itemDict.TryGetValue(itemID, out info) ? info : null;
        }

        public ICollection<GemItemInfo> GetAllItemInfo()
        {
            // Returns the dictionary's live value collection, not a copy, in dictionary order.
            return m_itemDict.Values;
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = cybeZo.FS.Loadconfigs_MemoryStream("configs/GemData");
            // When the config is missing, the error is logged and both tables stay empty, so every
            // later lookup returns null.
            if (memStream == null)
            {
                Debug.LogError("GemSystem: configs/GemData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                // Only RECORD elements are read, and the attributes of each one describe one gem.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    GemItemInfo info = new GemItemInfo();
                    // Convert.ToInt32 turns an absent attribute (null) into 0, while text that is
                    // not a number throws and stops the load.
                    info.itemID = Convert.ToInt32(reader["ID"]);
                    info.name = reader["Name"] ?? string.Empty;
                    info.icon = reader["Icon"] ?? string.Empty;
                    info.level = Convert.ToInt32(reader["Level"]);
                    info.type = (GemItemInfo.GemType)Convert.ToInt32(reader["Type"]);
                    info.nextLevelItemID = Convert.ToInt32(reader["NextLevelID"]);
                    info.attributeInfo.id = Convert.ToInt32(reader["AttrID"]);
                    info.attributeInfo.attributeName = reader["AttrName"] ?? string.Empty;
                    // The invariant culture makes a value such as 1.5 read the same whatever the
                    // device's locale.
                    info.attributeInfo.value = Convert.ToSingle(reader["AttrValue"], System.Globalization.CultureInfo.InvariantCulture);
                    info.attributeInfo.addType = (GemAttributeInfo.AddType)Convert.ToInt32(reader["AddType"]);
                    // A repeated ID overwrites the earlier record in both tables.
                    m_itemDict[info.itemID] = info;

                    GemData data = new GemData();
                    data.ID = info.itemID;
                    data.stoneCountOfDecompose = Convert.ToInt32(reader["DecomposeStone"]);
                    data.stoneCountOfUpgrade = Convert.ToInt32(reader["UpgradeStone"]);
                    m_dataDict[data.ID] = data;
                }
            }
            reader.Close();
        }
    }
}
