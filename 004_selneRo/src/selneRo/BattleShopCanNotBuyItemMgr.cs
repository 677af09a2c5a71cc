using System.Collections.Generic;
using System.Xml;
using cybeZo;
using cybeZo.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo
{
    /// <summary>
    /// Items the battle shop won't sell: those barred on this map (configs/BattleShopCanNotBuyData)
    /// and those the server bars during the battle; and the limit on super items per battle.
    /// </summary>
    public class BattleShopCanNotBuyItemMgr : TSingleton<BattleShopCanNotBuyItemMgr>, System.IDisposable
    {
        private const string PARAM_SUPER_LIMIT = "BATTLE_SUPER_ITEM_LIMIT";

        private HashSet<int> m_MapBarred = new HashSet<int>();
        private HashSet<int> m_ServerBarred = new HashSet<int>();
        private int m_SuperBought = 0;

        /// <summary>
        /// Whether a super item may still be bought this battle; the shop slots refresh on its change.
        /// </summary>
        public TSimpleNotifier<bool> BuySuperItemStateValue = new TSimpleNotifier<bool>(true);

        public static BattleShopCanNotBuyItemMgr Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Reads the items barred on the current map.
        /// </summary>
        public void Init()
        {
            Dispose();
            int mapID = TSingleton<LevelInfoManager>.GetInstance().CurrentMapID;
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/BattleShopCanNotBuyData");
            if (stream == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
            {
                if ((int)XMLDataHelper.Parse(node, "MapID", 0) == mapID)
                    m_MapBarred.Add((int)XMLDataHelper.Parse(node, "ItemID", 0));
            }
        }

        public bool IsCanNotBuyItem(int itemID)
        {
            return m_MapBarred.Contains(itemID);
        }

        public bool IsServerNotifyCanNotBuyItem(int itemID)
        {
            return m_ServerBarred.Contains(itemID);
        }

        /// <summary>
        /// The server barred (or freed) an item for the rest of the battle.
        /// </summary>
        public void OnServerNotifyCanNotBuy(int itemID, bool bBarred)
        {
            if (bBarred)
                m_ServerBarred.Add(itemID);
            else
                m_ServerBarred.Remove(itemID);
        }

        public void OnSuperItemBought()
        {
            m_SuperBought++;
            BuySuperItemStateValue.Value = CanBuySuperItem();
        }

        /// <summary>
        /// Super items may be bought while fewer than the limit were bought this battle.
        /// </summary>
        public bool CanBuySuperItem()
        {
            int limit = 0;
            if (!TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(PARAM_SUPER_LIMIT, ref limit))
                return true;
            return m_SuperBought < limit;
        }

        public void Dispose()
        {
            m_MapBarred.Clear();
            m_ServerBarred.Clear();
            m_SuperBought = 0;
            BuySuperItemStateValue.Value = true;
        }
    }
}
