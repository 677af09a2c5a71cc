/*
 * Loads the corps levels from "configs/CorpsData" and sorts them by level. It maps a team score to
 * the level whose MinLimitation..MaxLimitation range holds it, and also gives a level's icon. A
 * missing config leaves the list empty, so score lookups give null or level 0 and icon lookups
 * give an empty string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Corps
{
    /// <summary>The corps level table "configs/CorpsData".</summary>
    public class CorpsDataManager : TSingleton<CorpsDataManager>, IDisposable
    {
        private List<CorpsData> m_listDatas = new List<CorpsData>();

        public CorpsDataManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/CorpsData");
            if (memStream == null)
            {
                Debug.LogError("CorpsDataManager: configs/CorpsData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    CorpsData data = new CorpsData();
                    data.level = Convert.ToInt32(reader["Level"]);
                    data.minLimitation = Convert.ToInt32(reader["MinLimitation"]);
                    data.maxLimitation = Convert.ToInt32(reader["MaxLimitation"]);
                    data.icon = reader["Icon"] ?? string.Empty;
                    m_listDatas.Add(data);
                }
            }
            reader.Close();
            // Sorting makes index 0 the lowest level and the last index the highest, and
            // GetCorpsDataByValue relies on this for its clamping.
            m_listDatas.Sort((a, b) => a.level.CompareTo(b.level));
        }

        public void Dispose()
        {
            m_listDatas.Clear();
        }

        /// <summary>The level whose score range holds the value (the last level past the top).</summary>
        public CorpsData GetCorpsDataByValue(int teamScore)
        {
            if (m_listDatas.Count == 0)
                return null;
            // Both bounds are inclusive. If ranges overlap, the lowest level wins because the list
            // is sorted.
            CorpsData data = m_listDatas.Find(d => teamScore >= d.minLimitation && teamScore <= d.maxLimitation);
            if (data != null)
                return data;
            // With levels 1:[0,99] and 2:[100,199], a score of -5 gives level 1 and 250 gives
            // level 2. A score in a gap between ranges that is not below the first minimum also
            // gives the last level.
            return teamScore < m_listDatas[0].minLimitation ? m_listDatas[0] : m_listDatas[m_listDatas.Count - 1];
        }

        public int GetCorpsLevelByValue(int teamScore)
        {
            CorpsData data = GetCorpsDataByValue(teamScore);
            return data == null ? 0 : data.level;
        }

        public string GetLevelIcon(int level)
        {
            // An unknown level gives an empty string, never null.
            CorpsData data = m_listDatas.Find(d => d.level == level);
            return data == null ? string.Empty : data.icon;
        }
    }
}
