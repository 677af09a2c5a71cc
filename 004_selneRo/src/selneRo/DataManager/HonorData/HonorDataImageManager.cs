/*
 * Loads the honor image table into a dictionary keyed by ID. Lookups copy the matching record into
 * the caller's variable. A missing config logs an error and leaves the dictionary empty, so every
 * lookup then fails.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.HonorData
{
    /// <summary>The honor image table "configs/HonorImageData".</summary>
    public class HonorDataImageManager : TSingleton<HonorDataImageManager>, IDisposable
    {
        private Dictionary<int, HonorImageData> m_mapDatas = new Dictionary<int, HonorImageData>();

        public static HonorDataImageManager Instance
        {
            // Forwards to the singleton base's GetInstance.
            get { return GetInstance(); }
        }

        public HonorDataImageManager()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/HonorImageData");
            if (memStream == null)
            {
                Debug.LogError("HonorDataImageManager: configs/HonorImageData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    HonorImageData data = new HonorImageData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.MedalImageName = reader["MedalImageName"] ?? string.Empty;
                    data.StarImageName = reader["StarImageName"] ?? string.Empty;
                    data.RankDesc = reader["RankDesc"] ?? string.Empty;
                    // Uses indexer assignment, so a repeated ID replaces the earlier record and
                    // the last row with that ID wins.
                    m_mapDatas[data.ID] = data;
                }
            }
            reader.Close();
        }

        public void Dispose()
        {
            m_mapDatas.Clear();
        }

        /// <summary>False (data left as it was) when the id is unknown.</summary>
        public bool GetImageDateByID(int id, ref HonorImageData data)
        {
            HonorImageData found;
            // On a miss, data is left untouched, so a caller can pass in a default value and keep
            // it.
            if (!m_mapDatas.TryGetValue(id, out found))
                return false;
            data = found;
            return true;
        }
    }
}
