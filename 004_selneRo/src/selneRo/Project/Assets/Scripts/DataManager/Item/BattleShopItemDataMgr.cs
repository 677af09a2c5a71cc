/*
 * Serves the battle shop's item list. This is either the list the combat server sent for the
 * current battle or the whole configs/BattleShopItemData table, which is read into m_items the
 * first time it is needed. Dispose drops the table, and ReInit reads it again at once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.DataManager.Item
{
    /// <summary>
    /// The battle shop's items "configs/BattleShopItemData" (ID, ItemClass, Description, FrameIcon,
    /// BuyGoldPrice, BuyDiamondPrice, SellGoldPrice). In battle the shop the combat server gave
    /// this battle (LevelInfoManager.CurrentShopList) is asked first.
    /// </summary>
    public class BattleShopItemDataMgr : TSingleton<BattleShopItemDataMgr>, IDisposable
    {
        /// <summary>
        /// Null means not read yet. Items keep the order they have in the file.
        /// </summary>
        private List<ShopItemData> m_items = null;

        public void Dispose()
        {
            m_items = null;
        }

        /// <summary>
        /// Reads the table again.
        /// </summary>
        public void ReInit()
        {
            Dispose();
            _Load();
        }

        /// <summary>
        /// In battle (bBattle) this battle's shop when the server sent one, else the whole table.
        /// </summary>
        public List<ShopItemData> GetList(bool bBattle)
        {
            if (bBattle)
            {
                // An empty or absent battle shop falls back to the table, as does any call with
                // bBattle false.
                List<ShopItemData> current = TSingleton<LevelInfoManager>.GetInstance().CurrentShopList;
                if (current != null && current.Count > 0)
                    return current;
            }
            if (m_items == null)
                _Load();
            // The cached list itself is returned, so a caller's changes show up in later calls.
            return m_items;
        }

        private void _Load()
        {
            // Created before the file check, so a missing file is logged once and an empty list is
            // served until ReInit.
            m_items = new List<ShopItemData>();
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/BattleShopItemData");
            if (memStream == null)
            {
                Debug.LogError("BattleShopItemDataMgr: configs/BattleShopItemData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                ShopItemData data = new ShopItemData();
                // A missing ID converts to 0.
                data.ID = Convert.ToInt32(reader["ID"]);
                data.ItemClass = (ShopItemData.ShopItemClass)_Int(reader, "ItemClass");
                data.Description = reader["Description"] ?? string.Empty;
                data.FrameIcon = reader["FrameIcon"] ?? string.Empty;
                // Prices missing or empty in the file read as 0 through _Int.
                data.BuyGoldPrice = _Int(reader, "BuyGoldPrice");
                data.BuyDiamondPrice = _Int(reader, "BuyDiamondPrice");
                data.SellGoldPrice = _Int(reader, "SellGoldPrice");
                m_items.Add(data);
            }
            reader.Close();
        }

        private static int _Int(XmlReader reader, string name)
        {
            string value = reader[name];
            // Null or empty gives 0. Any other text must be a whole number for Convert.ToInt32 to
            // accept it.
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
        }
    }
}
