/*
 * Loads the dig price rows into a map keyed by money type when the instance is built, and GetData
 * reads only from that map. If two rows share a cost type, the later row overwrites the earlier
 * one. A missing file is logged and leaves the map empty, so GetData returns null for every type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Treasure
{
    /// <summary>The dig price table "configs/TreasureData", by money type.</summary>
    public class TreasureDataManager : TSingleton<TreasureDataManager>, IDisposable
    {
        private Dictionary<int, TreasureData> m_mapDatas = new Dictionary<int, TreasureData>();

        public TreasureDataManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/TreasureData");
            if (memStream == null)
            {
                Debug.LogError("TreasureDataManager: configs/TreasureData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    TreasureData data = new TreasureData();
                    // A missing CostType attribute becomes 0, so such a row is stored under money
                    // type 0.
                    data.CostType = Convert.ToInt32(reader["CostType"]);
                    data.UnitPrice = Convert.ToInt32(reader["UnitPrice"]);
                    data.WholesalePrice = Convert.ToInt32(reader["WholesalePrice"]);
                    m_mapDatas[data.CostType] = data;
                }
            }
            reader.Close();
        }

        public void Dispose()
        {
            m_mapDatas.Clear();
        }

        public TreasureData GetData(int costType)
        {
            TreasureData data;
            return m_mapDatas.TryGetValue(costType, out data) ? data : null;
        }
    }
}
