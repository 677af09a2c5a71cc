using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using selneRo.DataManager.Gem;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// The gem table "configs/GemData": each gem's kind (GemItemInfo) and its stone values (GemData).
    /// </summary>
    public class GemDataMgr
    {
        private Dictionary<int, GemItemInfo> m_itemDict = new Dictionary<int, GemItemInfo>();
        private Dictionary<int, GemData> m_dataDict = new Dictionary<int, GemData>();

        public GemDataMgr()
        {
            _Init();
        }

        public GemData GetGemData(int itemID)
        {
            GemData data;
            return m_dataDict.TryGetValue(itemID, out data) ? data : null;
        }

        public GemItemInfo GetItemInfo(int itemID)
        {
            GemItemInfo info;
            return m_itemDict.TryGetValue(itemID, out info) ? info : null;
        }

        public ICollection<GemItemInfo> GetAllItemInfo()
        {
            return m_itemDict.Values;
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = cybeZo.FS.Loadconfigs_MemoryStream("configs/GemData");
            if (memStream == null)
            {
                Debug.LogError("GemDataMgr: configs/GemData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    GemItemInfo info = new GemItemInfo();
                    info.itemID = Convert.ToInt32(reader["ID"]);
                    info.name = reader["Name"] ?? string.Empty;
                    info.icon = reader["Icon"] ?? string.Empty;
                    info.level = Convert.ToInt32(reader["Level"]);
                    info.type = (GemItemInfo.GemType)Convert.ToInt32(reader["Type"]);
                    info.nextLevelItemID = Convert.ToInt32(reader["NextLevelID"]);
                    info.attributeInfo.id = Convert.ToInt32(reader["AttrID"]);
                    info.attributeInfo.attributeName = reader["AttrName"] ?? string.Empty;
                    info.attributeInfo.value = Convert.ToSingle(reader["AttrValue"], System.Globalization.CultureInfo.InvariantCulture);
                    info.attributeInfo.addType = (GemAttributeInfo.AddType)Convert.ToInt32(reader["AddType"]);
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
