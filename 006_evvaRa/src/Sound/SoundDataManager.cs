/*
 * SoundDataManager loads every RECORD element of the configs/SoundData XML into a dictionary from
 * ID to SoundData when it is constructed, and answers lookups from that dictionary. ReInit clears
 * the dictionary and reloads it. Dispose only clears it, so lookups return null until ReInit runs.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using evvaRa.Sound;
using cybeZo;

namespace evvaRa.Sound
{
    public class SoundDataManager : TSingleton<SoundDataManager>, IDisposable
    {
        public SoundDataManager()
        {
            _Init();
        }
        #region 数据加载
        public void Dispose()
        {
            m_mapDatas.Clear();
        }

        public void ReInit()
        {
            Dispose();
            _Init();
        }
        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/SoundData");
            XmlReader reader = XmlReader.Create(memStream);
            if (reader == null)
            {
                return;
            }
            _LoadFromXMLReader(reader);
            reader.Close();
        }

        private void _LoadFromXMLReader(XmlReader xmlr)
        {
            while (xmlr.Read())
            {
                if ((xmlr.NodeType == XmlNodeType.Element) && (xmlr.Name == "RECORD"))
                {
                    _ParseNode(xmlr);
                }
            }
        }

        /// <summary>
        /// Each attribute goes through Convert.ToInt32, which turns a missing attribute into 0.
        /// Volume, Probability, MinPitch and MaxPitch are percentages, so Volume="80" gives 0.8f,
        /// and MinPitch="95" with MaxPitch="110" gives a pitch range of 0.95 to 1.1. A non-numeric
        /// value throws a FormatException that is not caught here. Name is never set.
        /// </summary>
        private void _ParseNode(XmlReader xmlr)
        {
            SoundData data = new SoundData();
            data.ID = Convert.ToInt32(xmlr["ID"]);
            data.ResPath = xmlr["ResPath"];
            data.Volume = Convert.ToInt32(xmlr["Volume"]) / 100.0f;
            data.Probability = Convert.ToInt32(xmlr["Probability"]) / 100.0f;
            data.Loop = Convert.ToInt32(xmlr["Loop"]) == 1 ? true : false;
            data.isCancel = Convert.ToInt32(xmlr["iSCanacel"]) == 1 ? true : false;
            data.MinPitch = Convert.ToInt32(xmlr["MinPitch"]) / 100.0f;
            data.MaxPitch = Convert.ToInt32(xmlr["MaxPitch"]) / 100.0f;

            // The first record with an ID wins. Later records with the same ID are only logged.
            if (!m_mapDatas.ContainsKey(data.ID))
            {
                m_mapDatas[data.ID] = data;
            }
            else
            {
                Debug.LogWarning("FxData has repeat id" + data.ID);
            }
        }
        #endregion

        public List<int> GetAllDataID()
        {
            List<int> lstIds = new List<int>();
            // The order follows dictionary enumeration, not the order of records in the file.
            foreach (var v in m_mapDatas)
            {
                lstIds.Add(v.Value.ID);
            }
            return lstIds;
        }

        public SoundData GetData(int ID)
        {
            if (m_mapDatas.ContainsKey(ID))
            {
                return m_mapDatas[ID];
            }
            return null;
        }
        Dictionary<int, SoundData> m_mapDatas = new Dictionary<int, SoundData>();
    }
}
