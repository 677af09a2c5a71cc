/*
 * Loads three charm tables in the constructor, which is the only place they are filled. Each table
 * goes through _Load, which streams a config file and hands every RECORD element to a reader for
 * that table. Kinds are stored in a dictionary by ID. Levels are kept in a list that is searched
 * in order. Activation effects are keyed by their five kind values, sorted and joined with commas,
 * so the order of the kinds does not matter. Dispose empties all three.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.DataManager.Amulet
{
    /// <summary>
    /// The charm tables: kinds ("configs/AmuletData"), levels ("configs/AmuletLevelData") and the
    /// hidden effects five equipped kinds activate ("configs/AmuletActivateEffect").
    /// </summary>
    public class AmuletDataManager : TSingleton<AmuletDataManager>, IDisposable
    {
        private Dictionary<int, AmuletData> m_datas = new Dictionary<int, AmuletData>();
        private List<AmuletLevelData> m_levels = new List<AmuletLevelData>();
        private Dictionary<string, int> m_effects = new Dictionary<string, int>();

        public AmuletDataManager()
        {
            _Load("configs/AmuletData", r =>
            {
                AmuletData d = new AmuletData();
                // A missing attribute reads as 0, because Convert.ToInt32 of a null string returns
                // 0; a non-numeric value throws FormatException and stops the constructor.
                d.ID = Convert.ToInt32(r["ID"]);
                d.AmuletTypeKey = Convert.ToInt32(r["AmuletTypeKey"]);
                d.MaxLevel = Convert.ToInt32(r["MaxLevel"]);
                // A later row with the same ID overwrites the earlier one.
                m_datas[d.ID] = d;
            });
            _Load("configs/AmuletLevelData", r =>
            {
                AmuletLevelData l = new AmuletLevelData();
                l.ID = Convert.ToInt32(r["ID"]);
                l.ItemID = Convert.ToInt32(r["ItemID"]);
                l.Level = Convert.ToInt32(r["Level"]);
                l.Name = r["Name"] ?? string.Empty;
                l.Icon = r["Icon"] ?? string.Empty;
                l.Description = r["Description"] ?? string.Empty;
                l.AttributeDescription = r["AttributeDescription"] ?? string.Empty;
                l.LevelUpCost = Convert.ToInt32(r["LevelUpCost"]);
                l.LevelUpCostExp = Convert.ToInt32(r["LevelUpCostExp"]);
                l.RecycleCost = Convert.ToInt32(r["RecycleCost"]);
                l.RecycleExp = Convert.ToInt32(r["RecycleExp"]);
                m_levels.Add(l);
            });
            _Load("configs/AmuletActivateEffect", r =>
            {
                int[] keys = new int[5];
                for (int i = 0; i < keys.Length; i++)
                    keys[i] = Convert.ToInt32(r["Type" + (i + 1)]);
                // Types 3,1,2,1,5 give the key "1,1,2,3,5"; a later row with the same set of kinds
                // replaces the earlier item id.
                m_effects[_EffectKey(keys)] = Convert.ToInt32(r["ItemID"]);
            });
        }

        public void Dispose()
        {
            m_datas.Clear();
            m_levels.Clear();
            m_effects.Clear();
        }

        public AmuletData GetDataByID(int id)
        {
            AmuletData data;
            return m_datas.TryGetValue(id, out data) ? data : null;
        }

        public AmuletLevelData GetLevelData(int id, int level)
        {
            // With duplicate (ID, Level) rows, the first one in file order wins.
            return m_levels.Find(l => l.ID == id && l.Level == level);
        }

        public AmuletLevelData GetLevelDataByItemID(int itemID)
        {
            // Returns the first level row that uses this item id, or null.
            return m_levels.Find(l => l.ItemID == itemID);
        }

        /// <summary>The item id of the hidden effect the five kinds activate (in any order), 0 when none.</summary>
        public int GetAmuletActivateEffect(int type1, int type2, int type3, int type4, int type5)
        {
            int itemID;
            return m_effects.TryGetValue(_EffectKey(new int[] { type1, type2, type3, type4, type5 }), out itemID) ? itemID : 0;
        }

        private static string _EffectKey(int[] keys)
        {
            // Sorting a copy keeps the caller's array in its original order.
            int[] sorted = (int[])keys.Clone();
            Array.Sort(sorted);
            return string.Join(",", Array.ConvertAll(sorted, k => k.ToString()));
        }

        private static void _Load(string file, Action<XmlReader> readRecord)
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream(file);
            // A missing file leaves only this table empty; the other tables still load.
            if (memStream == null)
            {
                Debug.LogError("AmuletDataManager: " + file + " not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                // Attributes are read while the reader sits on the RECORD start tag, so each
                // record needs only its attributes.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                    readRecord(reader);
            }
            reader.Close();
        }
    }
}
