/*
 * Builds per-map battle shop layouts from "configs/BattleShopShowList" on first use. Each RECORD
 * becomes a BattleShowListData parsed from its columns and is appended to the BattleShowList of
 * its MapID, which is created when the map is first seen. Both public lookups load the table
 * first, so no call order is needed. Dispose drops the layouts and lets the next lookup read the
 * config again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Item;

namespace selneRo.DataManager.Item
{
    /// <summary>
    /// The battle shop layouts "configs/BattleShopShowList" (MapID, ItemClass: the tab,
    /// BelongID: the hero a tab is for or 0, Items: "id,id|id,id" rows), by map.
    /// </summary>
    public class BattleShopShowListMgr : TSingleton<BattleShopShowListMgr>, IDisposable
    {
        private Dictionary<int, BattleShowList> m_maps = new Dictionary<int, BattleShowList>();
        private bool m_inited;

        public void Dispose()
        {
            m_maps.Clear();
            // Resetting the flag is what makes the next lookup reload instead of answering from
            // the emptied dictionary.
            m_inited = false;
        }

        private void _Init()
        {
            if (m_inited)
                return;
            // Set before loading, so a missing config is reported once and not retried on every
            // lookup until Dispose.
            m_inited = true;
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/BattleShopShowList");
            if (memStream == null)
            {
                Debug.LogError("BattleShopShowListMgr: configs/BattleShopShowList not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                int mapID = Convert.ToInt32(reader["MapID"]);
                BattleShowListData data = new BattleShowListData();
                data.belongItemType = (ShopItemData.ShopItemClass)Convert.ToInt32(reader["ItemClass"]);
                // An absent or empty BelongID becomes 0.
                data.BelongID = string.IsNullOrEmpty(reader["BelongID"]) ? 0 : Convert.ToInt32(reader["BelongID"]);
                data.ParseRows(reader["Items"]);
                BattleShowList list;
                if (!m_maps.TryGetValue(mapID, out list))
                {
                    list = new BattleShowList();
                    m_maps.Add(mapID, list);
                }
                // Rows for the same map are appended in table order.
                list.Add(data);
            }
            reader.Close();
        }

        /// <summary>
        /// The map's shop layout; null for a map without a shop.
        /// </summary>
        public BattleShowList GetMapBattleShowList(int mapID)
        {
            _Init();
            BattleShowList list;
            return m_maps.TryGetValue(mapID, out list) ? list : null;
        }

        public bool HasItemInMapShop(int itemID, int mapID)
        {
            BattleShowList list = GetMapBattleShowList(mapID);
            // Returns false both for a map without a shop and for an item that is not in the map's
            // layout.
            return list != null && list.HasItem(itemID);
        }
    }
}
