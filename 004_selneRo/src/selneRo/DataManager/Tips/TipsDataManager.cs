/*
 * Parses the tips table at construction into a list in table order and a map from type id to the
 * tips of that type, with each tip object held in both. Nothing is deduplicated, so two rows with
 * the same ID both appear. If the file is missing, both stay empty, TipsLength is 0 and every
 * lookup returns null. Dispose clears both.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Tips
{
    /// <summary>
    /// The loading tips table "configs/TipsData": all tips in table order and the tips of each type.
    /// </summary>
    public class TipsDataManager : TSingleton<TipsDataManager>, IDisposable
    {
        private List<TipsData> m_listDatas = new List<TipsData>();
        private Dictionary<int, List<TipsData>> m_typeDatas = new Dictionary<int, List<TipsData>>();

        public TipsDataManager()
        {
            _Init();
        }

        public void Dispose()
        {
            m_listDatas.Clear();
            m_typeDatas.Clear();
        }

        public int TipsLength
        {
            // Counts every row read, so valid indexes for GetData run from 0 to TipsLength - 1.
            get { return m_listDatas.Count; }
        }

        /// <summary>The tip at index in table order; null out of range.</summary>
        public TipsData GetData(int index)
        {
            return index >= 0 && index < m_listDatas.Count ? m_listDatas[index] : null;
        }

        /// <summary>The tips of one type; null when the type has none.</summary>
        public List<TipsData> GetTipsListByTypeID(int typeID)
        {
            List<TipsData> list;
            // Returns the stored list itself, so a caller that adds or removes entries changes the
            // table for every later caller.
            return m_typeDatas.TryGetValue(typeID, out list) ? list : null;
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/TipsData");
            if (memStream == null)
            {
                Debug.LogError("TipsDataManager: configs/TipsData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    TipsData data = new TipsData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.TypeID = Convert.ToInt32(reader["TypeID"]);
                    data.Content = reader["Content"] ?? string.Empty;
                    m_listDatas.Add(data);
                    List<TipsData> list;
                    // The first row of a new type creates its list; later rows of that type
                    // append, keeping table order within the type.
                    if (!m_typeDatas.TryGetValue(data.TypeID, out list))
                    {
                        list = new List<TipsData>();
                        m_typeDatas.Add(data.TypeID, list);
                    }
                    list.Add(data);
                }
            }
            reader.Close();
        }
    }
}
