/*
 * Reads the hero level table on first use and merges every record with the same hero id and level
 * into one StoreHeroLevel, appending its attribute and adding its four costs. The merged levels
 * sit in a dictionary whose long key packs hero id and level, so a level lookup is one dictionary
 * probe while GetMaxLevel scans every entry. Dispose clears the entries and the flag, so the next
 * lookup reloads the table.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;

namespace selneRo.DataManager.Stroe.HeroLevelAttributeData
{
    /// <summary>
    /// The hero level table "configs/StoreHeroLevel": records of a hero's level (HeroID, Level)
    /// with an attribute (AttributeType, AttributeValue) or the level's costs (GoldCost,
    /// DiamondCost, StoneCost, TicketCost), read on first use.
    /// </summary>
    public class StoreHeroLevelDataManager : TSingleton<StoreHeroLevelDataManager>, IDisposable
    {
        private Dictionary<long, StoreHeroLevel> m_levels = new Dictionary<long, StoreHeroLevel>();
        private bool m_inited;

        public void Dispose()
        {
            m_levels.Clear();
            m_inited = false;
        }

        /// <summary>
        /// The hero's attributes at that level, or null when the table has no such level.
        /// </summary>
        public StoreHeroLevel GetAttributeListByLevel(int heroId, int level)
        {
            _Init();
            StoreHeroLevel data;
            m_levels.TryGetValue(_Key(heroId, level), out data);
            // TryGetValue leaves data null on a miss, and that null is what gets returned.
            return data;
        }

        /// <summary>
        /// The hero's highest level in the table (0 for a hero it lacks).
        /// </summary>
        public int GetMaxLevel(int heroId)
        {
            _Init();
            // Starting at 0 means a hero with no rows, or with only levels of 0 or below, gets 0.
            int max = 0;
            foreach (StoreHeroLevel data in m_levels.Values)
            {
                if (data.HeroID == heroId && data.Level > max)
                    max = data.Level;
            }
            return max;
        }

        private void _Init()
        {
            if (m_inited)
                return;
            // Set before loading, so a missing config is logged once and not retried until
            // Dispose.
            m_inited = true;
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/StoreHeroLevel");
            if (memStream == null)
            {
                Debug.LogError("StoreHeroLevelDataManager: configs/StoreHeroLevel not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                int heroId = Convert.ToInt32(reader["HeroID"]);
                int level = Convert.ToInt32(reader["Level"]);
                StoreHeroLevel data;
                if (!m_levels.TryGetValue(_Key(heroId, level), out data))
                {
                    data = new StoreHeroLevel();
                    data.HeroID = heroId;
                    data.Level = level;
                    m_levels[_Key(heroId, level)] = data;
                }
                // Only rows that carry AttributeType add an attribute; a missing AttributeValue
                // reads as 0.
                if (reader["AttributeType"] != null)
                {
                    StoreHeroAttributeData attr = new StoreHeroAttributeData();
                    attr.AttributeType = (CharactorDataDefine.EACTORDATA)Convert.ToInt32(reader["AttributeType"]);
                    attr.AttributeValue = Convert.ToInt32(reader["AttributeValue"]);
                    data.Attributes.Add(attr);
                }
                // Costs are summed over all rows of the same hero and level, and a missing cost
                // column adds 0; for example, rows with GoldCost 100 and 50 give 150.
                data.GoldCost += Convert.ToInt32(reader["GoldCost"]);
                data.DiamondCost += Convert.ToInt32(reader["DiamondCost"]);
                data.StoneCost += Convert.ToInt32(reader["StoneCost"]);
                data.TicketCost += Convert.ToInt32(reader["TicketCost"]);
            }
            reader.Close();
        }

        private static long _Key(int heroId, int level)
        {
            // The hero id fills the high 32 bits and the level the low 32 bits; for example, hero
            // 3 at level 5 gives 3 * 2^32 + 5 = 12884901893. Casting the level to uint stops a
            // negative level from sign-extending over the hero bits.
            return ((long)heroId << 32) | (uint)level;
        }
    }
}
