/*
 * Loads effect definitions from the "configs/FxData" config into an ID dictionary, and builds a
 * second table of sound overrides keyed by skin and effect. _Init reads the stream with an
 * XmlReader and parses the attributes of each RECORD element into an FXData. ReInit clears both
 * tables and loads again. GetFxSoundId looks first at the entry's own Sound, then at the
 * skin-specific table, then at a per-effect default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace evvaRa.FX
{
    public class FxDataManager : TSingleton<FxDataManager>, IDisposable
    {
        private Dictionary<int, FXData> m_mapDatas = new Dictionary<int, FXData>();
        /// <summary>
        /// Keys pack a skin ID into the high 32 bits and an effect ID into the low 32 bits. Keys
        /// holding only the effect ID store that effect's default sound.
        /// </summary>
        private Dictionary<long, int> m_skinSoundDict = new Dictionary<long, int>();

        public FxDataManager()
        {
            _Init();
        }

        public void Dispose()
        {
            m_mapDatas.Clear();
            m_skinSoundDict.Clear();
        }

        public void ReInit()
        {
            Dispose();
            _Init();
        }

        private void _Init()
        {
            MemoryStream ms = FS.Loadconfigs_MemoryStream("configs/FxData");


            XmlReader xmlr = XmlReader.Create(ms);
            if (xmlr == null)
            {
                return;
            }

            _LoadFromXMLReader(xmlr);

            xmlr.Close();
        }

        private void _LoadFromXMLReader(XmlReader xmlr)
        {
            // Only element nodes named RECORD are parsed, and their attributes are read while the
            // reader is on that element.
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    if (xmlr.Name == "RECORD")
                    {
                        _ParseNode(xmlr);
                    }
                }
            }
        }

        private void _ParseNode(XmlReader xmlr)
        {
            FXData data = new FXData();
            data.Name = xmlr["Name"];
            // Convert.ToInt32 of a missing attribute gives 0, so absent numeric attributes become
            // 0, while non-integer text throws. ResPath must be present, since StartsWith is
            // called on it.
            data.ID = Convert.ToInt32(xmlr["ID"]);
            data.BindNodeName = xmlr["BindNodeName"];
            data.ResPath = xmlr["ResPath"];

            if (data.ResPath.StartsWith("Effect/Common/"))
            {
                data.IsCommon = true;
            }
            else
            {
                data.IsCommon = false;
            }

            //特效音效
            string sounds = xmlr["Sound"] ?? string.Empty;
            string[] list = sounds.Split('|');
            // A Sound attribute containing '|' is a list of "skin_sound" or plain "sound" items,
            // for example "3_101|7_102|100".
            if (list.Length > 1)
            {
                for (int skinSoundIndex = 0; skinSoundIndex < list.Length; skinSoundIndex++)
                {
                    if (string.IsNullOrEmpty(list[skinSoundIndex]))
                    {
                        continue;
                    }

                    string[] skinSound = list[skinSoundIndex].Split('_');
                    if (skinSound.Length > 1)
                    {
                        int skinId = Convert.ToInt32(skinSound[0]);
                        int soundId = Convert.ToInt32(skinSound[1]);
                        // For skin 3 and effect 5: 3 & 0xffffffff is 3 as a long, shifting left by
                        // 32 gives 12884901888, and OR with 5 gives 12884901893. The mask reduces
                        // a negative int to its 32-bit pattern so it cannot set the high bits.
                        long value = skinId&0xffffffff;
                        long key = data.ID&0xffffffff;
                        value = (value << 32) | key;
                        // The first occurrence wins, so later entries for the same skin and
                        // effect, even from other records, are ignored.
                        if (!m_skinSoundDict.ContainsKey(value))
                        {
                            m_skinSoundDict[value] = soundId;
                        }
                    }

                    // A plain item in the list becomes the effect's default sound, stored under
                    // the effect ID alone.
                    if (skinSound.Length == 1)
                    {
                        int soundId = Convert.ToInt32(skinSound[0]);
                        long key = data.ID&0xffffffff;
                        if (!m_skinSoundDict.ContainsKey(key))
                        {
                            m_skinSoundDict[key] = soundId;
                        }
                    }
                }
                // -1 fails the Sound > 0 test in GetFxSoundId, which sends lookups to the skin
                // table.
                data.Sound = -1;
            }
            else if (list.Length > 0)
            {
                // A single entry must be a plain integer. An empty attribute gives 0.
                data.Sound = string.IsNullOrEmpty(list[0]) ? 0 : Convert.ToInt32(list[0]);
            }
            else
            {
                data.Sound = 0;
            }

            // Scale and PlayTime are parsed as integers and stored as floats; a Scale of 0 is
            // raised by the FXData setter.
            data.Scale = Convert.ToInt32(xmlr["Scale"]);
            data.PlayTime = Convert.ToInt32(xmlr["PlayTime"]);

            // Only exactly 1 sets these flags; 0, a missing attribute or any other number gives
            // false.
            data.FxIsBind = (Convert.ToInt32(xmlr["FxIsBind"]) == 1 ? true : false);

            data.iSCanacel = (Convert.ToInt32(xmlr["iSCanacel"]) == 1 ? true : false);

            // The enum casts do not check range, so any integer is stored as it is.
            data.FxType = (FXData.EffectType)Convert.ToInt32(xmlr["FxType"]);
            data.Mask = (FXData.DisplayMaslk)Convert.ToInt32(xmlr["Mask"]);
            data.TargetTypeMask = Convert.ToInt32(xmlr["TargetTypeMask"]);

            data.DeadDelFxType = (FXData.DeadDelEffectType)Convert.ToInt32(xmlr["DeadDelFxType"]);
            data.FxShow = Convert.ToInt32(xmlr["FxShow"]);


            // On a repeated ID the first record is kept and a warning is logged.
            if (!m_mapDatas.ContainsKey(data.ID))
            {
                m_mapDatas[data.ID] = data;
            }
            else
            {
                UnityEngine.Debug.LogWarning("FxData has repeat id" + data.ID);
            }
        }

        public FXData GetFxData(int id)
        {
            if (m_mapDatas.ContainsKey(id))
            {
                return m_mapDatas[id];
            }
            else
            {
                return null;
            }
        }

        public List<int> GetAllDataID()
        {
            List<int> vecDataID = new List<int>();
            foreach (KeyValuePair<int, FXData> pair in m_mapDatas)
            {
                vecDataID.Add(pair.Key);
            }
            return vecDataID;
        }

        /// <summary>
        /// For effect 5 with Sound -1 and skin 3, key 12884901893 is tried first, then key 5, then
        /// 0 is returned. An unknown effect ID, or a Sound of 0 with no table entries, gives 0.
        /// </summary>
        public int GetFxSoundId(int id, int skinId)
        {
            if (m_mapDatas.ContainsKey(id))
            {
                if (m_mapDatas[id].Sound > 0)
                {
                    return m_mapDatas[id].Sound;
                }
                long value = skinId&0xffffffff;
                long key = id&0xffffffff;
                value = (value << 32) | key;
                if (m_skinSoundDict.ContainsKey(value))
                {
                    return m_skinSoundDict[value];
                }
                long sKey = id&0xffffffff;
                if (m_skinSoundDict.ContainsKey(sKey))
                {
                    return m_skinSoundDict[sKey];
                }
                return 0;
            }
            return 0;
        }
    }
}
