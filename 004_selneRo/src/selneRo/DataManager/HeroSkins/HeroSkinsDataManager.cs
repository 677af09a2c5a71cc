/*
 * Loads the hero skin table into a dictionary keyed by skin id and into a list in table order. Id
 * lookups use the dictionary, and per-hero queries scan the list. A hero's default skin is its
 * first skin whose SkinType equals SkinType.right, or otherwise its first skin of any type. ReInit
 * clears both collections and reads the config again, and a missing config logs an error and
 * leaves them empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.HeroSkins
{
    /// <summary>
    /// The skin table "configs/HeroSkinsData": skins by id and by hero, and each hero's own
    /// (default) skin.
    /// </summary>
    public class HeroSkinsDataManager : TSingleton<HeroSkinsDataManager>, IDisposable
    {
        /// <summary>
        /// Holds exactly the same objects as m_listDatas, because _Init adds each record to both
        /// collections or to neither.
        /// </summary>
        private Dictionary<int, HeroSkinsData> m_mapDatas = new Dictionary<int, HeroSkinsData>();
        private List<HeroSkinsData> m_listDatas = new List<HeroSkinsData>();

        public HeroSkinsDataManager()
        {
            _Init();
        }

        public void Dispose()
        {
            m_mapDatas.Clear();
            m_listDatas.Clear();
        }

        public void ReInit()
        {
            // Clearing first is required: _Init skips ids already in the dictionary, so a reload
            // without it would keep every old row and ignore the new ones.
            Dispose();
            _Init();
        }

        public HeroSkinsData GetDataByID(int skinID)
        {
            HeroSkinsData data;
            return m_mapDatas.TryGetValue(skinID, out data) ? data : null;
        }

        public IList<HeroSkinsData> GetAllData()
        {
            // Returns the live list, not a copy, so a caller that changes it changes the manager's
            // data.
            return m_listDatas;
        }

        /// <summary>The hero's skins in table order, its own skin included.</summary>
        public List<HeroSkinsData> GetHeroSkinList(int heroID)
        {
            return m_listDatas.FindAll(d => d.HeroID == heroID);
        }

        /// <summary>The hero's own skin.</summary>
        public HeroSkinsData GetDefaultDataByHeroID(int heroID)
        {
            HeroSkinsData data = m_listDatas.Find(d => d.HeroID == heroID && d.SkinType == (int)SkinType.right);
            // Falls back to the hero's first skin in table order, so the result is null only when
            // the hero has no skin at all.
            return data ?? m_listDatas.Find(d => d.HeroID == heroID);
        }

        public HeroSkinsData GetDataByHeroID(int heroID)
        {
            // Gives the same result as GetDefaultDataByHeroID.
            return GetDefaultDataByHeroID(heroID);
        }

        /// <summary>0 when the hero has no skin.</summary>
        public int GetHeroDefaultSkinID(int heroID)
        {
            HeroSkinsData data = GetDefaultDataByHeroID(heroID);
            return data == null ? 0 : data.ID;
        }

        /// <summary>0 when the skin is unknown.</summary>
        public int GetHeroRoleIdBySkinId(int skinID)
        {
            HeroSkinsData data = GetDataByID(skinID);
            return data == null ? 0 : data.HeroID;
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/HeroSkinsData");
            if (memStream == null)
            {
                Debug.LogError("HeroSkinsDataManager: configs/HeroSkinsData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    HeroSkinsData data = new HeroSkinsData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.HeroID = Convert.ToInt32(reader["HeroID"]);
                    data.Name = reader["Name"] ?? string.Empty;
                    data.Description = reader["Description"] ?? string.Empty;
                    data.SkinType = Convert.ToInt32(reader["SkinType"]);
                    data.SelectVoice = Convert.ToInt32(reader["SelectVoice"]);
                    // For a repeated skin id, the first record is kept and later ones are left out
                    // of both collections.
                    if (!m_mapDatas.ContainsKey(data.ID))
                    {
                        m_mapDatas[data.ID] = data;
                        m_listDatas.Add(data);
                    }
                }
            }
            reader.Close();
        }
    }
}
