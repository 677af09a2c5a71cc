/*
 * Reads the talent table once, in the constructor, into a map keyed by talent id and a list in
 * table order that hold the same row objects. The lookups read only these two collections. A row
 * whose talent id was already seen is dropped from both, so the first occurrence wins and the two
 * stay in step. A missing file leaves both empty, so every lookup returns null, an empty list or
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Talent
{
    /// <summary>The talent table "configs/TalentData".</summary>
    public class TalentDataManager : TSingleton<TalentDataManager>, IDisposable
    {
        private Dictionary<int, TalentData> m_mapDatas = new Dictionary<int, TalentData>();
        private List<TalentData> m_listDatas = new List<TalentData>();

        public TalentDataManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/TalentData");
            if (memStream == null)
            {
                Debug.LogError("TalentDataManager: configs/TalentData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    TalentData data = new TalentData();
                    // Convert.ToInt32 turns a missing attribute (null) into 0, while a non-numeric
                    // value throws and stops the load.
                    data.TalentID = Convert.ToInt32(reader["TalentID"]);
                    data.HeroID = Convert.ToInt32(reader["HeroID"]);
                    data.Name = reader["Name"] ?? string.Empty;
                    data.Description = reader["Description"] ?? string.Empty;
                    data.Cluster = Convert.ToInt32(reader["Cluster"]);
                    data.Position = Convert.ToInt32(reader["Position"]);
                    data.DepleteCount = Convert.ToInt32(reader["DepleteCount"]);
                    // Only the exact value 1 means open; 0, 2 or a missing attribute all give
                    // false.
                    data.IsOpen = Convert.ToInt32(reader["IsOpen"]) == 1;
                    data.Condition = Convert.ToInt32(reader["Condition"]);
                    if (!m_mapDatas.ContainsKey(data.TalentID))
                    {
                        m_mapDatas[data.TalentID] = data;
                        m_listDatas.Add(data);
                    }
                }
            }
            reader.Close();
        }

        public void Dispose()
        {
            m_mapDatas.Clear();
            m_listDatas.Clear();
        }

        public TalentData GetDataByTalentID(int talentID)
        {
            TalentData data;
            return m_mapDatas.TryGetValue(talentID, out data) ? data : null;
        }

        /// <summary>The hero's talents by row, then place.</summary>
        public List<TalentData> GetDataListByHeroID(int heroID)
        {
            // FindAll makes a new list, so sorting it leaves the table order in m_listDatas
            // untouched.
            List<TalentData> list = m_listDatas.FindAll(d => d.HeroID == heroID);
            // Example: (Cluster, Position) pairs (1,2), (0,5), (1,1) sort to (0,5), (1,1), (1,2).
            // List.Sort is not stable, so rows with equal cluster and position may come out in
            // either order.
            list.Sort((a, b) => a.Cluster != b.Cluster ? a.Cluster.CompareTo(b.Cluster) : a.Position.CompareTo(b.Position));
            return list;
        }

        public int GetDepleteCountByTalentID(int talentID)
        {
            TalentData data = GetDataByTalentID(talentID);
            // An unknown id gives 0, the same as a row whose DepleteCount is 0.
            return data == null ? 0 : data.DepleteCount;
        }

        public int GetConditionByTalentID(int talentID)
        {
            TalentData data = GetDataByTalentID(talentID);
            return data == null ? 0 : data.Condition;
        }
    }
}
