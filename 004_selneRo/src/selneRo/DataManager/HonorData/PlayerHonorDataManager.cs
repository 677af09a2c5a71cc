/*
 * Reads one config that holds four level tables: honor, 5v5 ladder, 3v3 ladder and god. Each
 * RECORD goes to one of four lists by its Type column, and each list is then sorted by HonorLevel.
 * The public members are thin wrappers that pick a table and call one of three shared helpers:
 * lookup by level, lookup by value with clamping at the ends, or the top level. A level found by
 * value becomes a number through _LevelOf, so a missing row reads as level 0.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.HonorData
{
    /// <summary>
    /// The honor level tables ("configs/PlayerHonorData"): the honor levels, the 5v5 and 3v3
    /// ladder levels and the god levels, each level spanning a range of values.
    /// </summary>
    public class PlayerHonorDataManager : TSingleton<PlayerHonorDataManager>, IDisposable
    {
        /// <summary>
        /// Each of these values is both a Type in the config and an index into m_tables.
        /// </summary>
        private const int TYPE_HONOR = 0;
        private const int TYPE_LADDER = 1;
        private const int TYPE_LADDER_33 = 2;
        private const int TYPE_GOD = 3;

        /// <summary>
        /// _Init creates all four lists before reading anything, so they are never null even when
        /// the config is missing. Dispose empties them but does not remove them.
        /// </summary>
        private List<PlayerHonorData>[] m_tables = new List<PlayerHonorData>[4];

        public PlayerHonorDataManager()
        {
            _Init();
        }

        public void Dispose()
        {
            for (int i = 0; i < m_tables.Length; i++)
                m_tables[i].Clear();
        }

        public int MaxLevel { get { return _MaxLevel(TYPE_HONOR); } }
        public int maxLadderLevel { get { return _MaxLevel(TYPE_LADDER); } }
        public int max33LadderLevel { get { return _MaxLevel(TYPE_LADDER_33); } }
        public int MaxGodLevel { get { return _MaxLevel(TYPE_GOD); } }

        public PlayerHonorData GetLevelData(int level) { return _ByLevel(TYPE_HONOR, level); }
        public PlayerHonorData GetLevelDataByHonorValue(int value) { return _ByValue(TYPE_HONOR, value); }
        public int GetLevelByHonorValue(int value) { return _LevelOf(_ByValue(TYPE_HONOR, value)); }

        public PlayerHonorData GetLadderDataByLevel(int level) { return _ByLevel(TYPE_LADDER, level); }
        public PlayerHonorData GetLadderDataByValue(int value) { return _ByValue(TYPE_LADDER, value); }
        public int GetLadderLevelByValue(int value) { return _LevelOf(_ByValue(TYPE_LADDER, value)); }

        public PlayerHonorData Get33LadderDataByValue(int value) { return _ByValue(TYPE_LADDER_33, value); }
        public int Get33LadderLevelByValue(int value) { return _LevelOf(_ByValue(TYPE_LADDER_33, value)); }

        public PlayerHonorData GetGodDataByLevel(int level) { return _ByLevel(TYPE_GOD, level); }
        public PlayerHonorData GetGodDataByValue(int value) { return _ByValue(TYPE_GOD, value); }
        public int GetGodLevelByValue(int value) { return _LevelOf(_ByValue(TYPE_GOD, value)); }

        private int _MaxLevel(int type)
        {
            List<PlayerHonorData> table = m_tables[type];
            // The tables are sorted by HonorLevel, so the last entry holds the highest level; an
            // empty table gives 0.
            return table.Count == 0 ? 0 : table[table.Count - 1].HonorLevel;
        }

        private PlayerHonorData _ByLevel(int type, int level)
        {
            // Returns null for a level the table lacks.
            return m_tables[type].Find(d => d.HonorLevel == level);
        }

        /// <summary>
        /// The level whose range holds the value; below the first level gives the first, past
        /// the last gives the last.
        /// </summary>
        private PlayerHonorData _ByValue(int type, int value)
        {
            List<PlayerHonorData> table = m_tables[type];
            if (table.Count == 0)
                return null;
            // A linear scan in level order with inclusive bounds; if ranges overlap, the lower
            // level wins.
            for (int i = 0; i < table.Count; i++)
            {
                if (value >= table[i].MinLimitation && value <= table[i].MaxLimitation)
                    return table[i];
            }
            // With levels 1:[0,999] and 2:[1000,1999], a value of -10 gives level 1 and 5000 gives
            // level 2. A value in a gap between ranges that is not below the first minimum also
            // gives the last level.
            return value < table[0].MinLimitation ? table[0] : table[table.Count - 1];
        }

        private static int _LevelOf(PlayerHonorData data)
        {
            return data == null ? 0 : data.HonorLevel;
        }

        private void _Init()
        {
            // Done before the config check, so that when loading fails the lookups find empty
            // lists rather than nulls.
            for (int i = 0; i < m_tables.Length; i++)
                m_tables[i] = new List<PlayerHonorData>();
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/PlayerHonorData");
            if (memStream == null)
            {
                Debug.LogError("PlayerHonorDataManager: configs/PlayerHonorData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    int type = Convert.ToInt32(reader["Type"]);
                    // Rows with a Type outside 0..3 are skipped instead of indexing past the end
                    // of the array.
                    if (type < 0 || type >= m_tables.Length)
                        continue;
                    PlayerHonorData data = new PlayerHonorData();
                    data.HonorLevel = Convert.ToInt32(reader["HonorLevel"]);
                    data.ZoneLevel = Convert.ToInt32(reader["ZoneLevel"]);
                    data.Title = reader["Title"] ?? string.Empty;
                    data.Icon = reader["Icon"] ?? string.Empty;
                    data.MinLimitation = Convert.ToInt32(reader["MinLimitation"]);
                    data.MaxLimitation = Convert.ToInt32(reader["MaxLimitation"]);
                    m_tables[type].Add(data);
                }
            }
            reader.Close();
            // Sorting after all rows are read gives _MaxLevel and the clamping in _ByValue the
            // order they need, whatever order the rows came in.
            foreach (List<PlayerHonorData> table in m_tables)
                table.Sort((a, b) => a.HonorLevel.CompareTo(b.HonorLevel));
        }
    }
}
