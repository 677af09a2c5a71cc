/*
 * Builds item recipe links from "configs/ShopItemCombination" on first use. For each record, every
 * id in its Items column is added to the record's CombinItems, and the record's id is added to
 * that component's CanCombin. For example, record 5 with Items "1|2" gives item 5 the CombinItems
 * 1 and 2, and adds 5 to the CanCombin of items 1 and 2. _Get creates entries on demand, so any
 * id, even one absent from the table, yields an entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Item
{
    /// <summary>
    /// The item recipe table "configs/ShopItemCombination" (Items: what an item is made of, as
    /// "id|id"); what each item makes follows from the recipes.
    /// </summary>
    public class ShopItemCombinationDataMgr : TSingleton<ShopItemCombinationDataMgr>, IDisposable
    {
        private Dictionary<int, ShopItemCombinationData> m_datas = new Dictionary<int, ShopItemCombinationData>();
        private bool m_inited;

        public void Dispose()
        {
            m_datas.Clear();
            m_inited = false;
        }

        public void Init()
        {
            if (m_inited)
                return;
            m_inited = true;
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/ShopItemCombination");
            if (memStream == null)
            {
                Debug.LogError("ShopItemCombinationDataMgr: configs/ShopItemCombination not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                // The entry is fetched before the Items check, so an item with no recipe still
                // gets an entry.
                ShopItemCombinationData data = _Get(Convert.ToInt32(reader["ID"]));
                string items = reader["Items"];
                if (string.IsNullOrEmpty(items))
                    continue;
                foreach (string part in items.Split('|'))
                {
                    int from = Convert.ToInt32(part);
                    data.CombinItems.Add(from);
                    // Creates the component's entry if it has no row of its own, so the reverse
                    // link exists for every component.
                    _Get(from).CanCombin.Add(data.ID);
                }
            }
            reader.Close();
        }

        /// <summary>The item's recipe data (empty lists for an item without recipes).</summary>
        public ShopItemCombinationData GetDateByID(int id)
        {
            // Loads the table on the first call, so callers do not need to call Init first.
            Init();
            // Never null: an unknown id gets an empty entry, which is also stored in the
            // dictionary.
            return _Get(id);
        }

        private ShopItemCombinationData _Get(int id)
        {
            ShopItemCombinationData data;
            if (!m_datas.TryGetValue(id, out data))
            {
                data = new ShopItemCombinationData();
                data.ID = id;
                m_datas[id] = data;
            }
            return data;
        }
    }
}
