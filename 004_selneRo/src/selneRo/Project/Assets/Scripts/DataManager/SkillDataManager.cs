/*
 * Holds skill models and their per-level rows from two config tables, keyed by skill ID and by a
 * packed skill-and-level number. Every getter loads both tables on first use, behind m_bLoaded.
 * ReInit and Dispose empty both tables and clear the flag, so the next read starts again from the
 * files.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using cybeZo.Helper;
using evvaRa.Skill;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The skill tables: skills (with their names and texts) from configs/SkillData and their levels from configs/SkillLevelData,
    /// read on first use and again by ReInit after an update.
    /// </summary>
    public class SkillDataManager : TSingleton<SkillDataManager>, IDisposable
    {
        private Dictionary<int, SkillModel> m_Skills = new Dictionary<int, SkillModel>();
        private Dictionary<long, SkillLevel> m_Levels = new Dictionary<long, SkillLevel>();
        private bool m_bLoaded = false;

        public static SkillDataManager Instance
        {
            get { return GetInstance(); }
        }

        public void ReInit()
        {
            Dispose();
            _Load();
        }

        /// <summary>
        /// Makes sure the skills a hero brings are readable before the battle needs them.
        /// </summary>
        public void LoadSkillData(int heroID)
        {
            // Loads both whole tables; once they are loaded, later calls return at once.
            if (!m_bLoaded)
                _Load();
        }

        public SkillModel GetSkillModel(int skillID, int level = -1)
        {
            if (!m_bLoaded)
                _Load();
            SkillModel model;
            return m_Skills.TryGetValue(skillID, out model) ? model : null;
        }

        public SkillLevel GetSkillLevelModel(int skillID, int level)
        {
            if (!m_bLoaded)
                _Load();
            SkillLevel data;
            // The key puts the skill ID above the low 16 bits and the level in them: skill 1001 at
            // level 3 gives 1001 × 65536 + 3 = 65601539. It must match the key built in _Load, and
            // it stays distinct only for levels 0 to 65535.
            return m_Levels.TryGetValue(((long)skillID << 16) | (uint)level, out data) ? data : null;
        }

        private void _Load()
        {
            // Set before reading, so a getter called during the load, or after a load that threw,
            // does not start another load; only ReInit or Dispose clears it.
            m_bLoaded = true;
            foreach (XmlNode node in _Records("configs/SkillData"))
            {
                SkillModel model = new SkillModel((int)XMLDataHelper.Parse(node, "ID", 0));
                // A row that fails LoadFromXML is skipped, and for a repeated ID the first row
                // wins.
                if (!model.LoadFromXML(node) || m_Skills.ContainsKey(model.ID))
                    continue;
                // LoadFromXML leaves the texts empty: the row's name and description are the skill's texts.
                model.Name = (string)XMLDataHelper.Parse(node, "Name", string.Empty);
                model.Desc = (string)XMLDataHelper.Parse(node, "Desc", string.Empty);
                m_Skills.Add(model.ID, model);
            }
            foreach (XmlNode node in _Records("configs/SkillLevelData"))
            {
                SkillLevel data = new SkillLevel((int)XMLDataHelper.Parse(node, "ID", 0), (int)XMLDataHelper.Parse(node, "Level", 1));
                // Unlike skills, a repeated skill-and-level pair keeps the last row.
                if (data.LoadFromXML(node))
                    m_Levels[((long)data.SkillID << 16) | (uint)data.Level] = data;
            }
        }

        private static List<XmlNode> _Records(string path)
        {
            List<XmlNode> list = new List<XmlNode>();
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream(path);
            // With no file the table simply stays empty, and m_bLoaded stays true.
            if (stream == null)
                return list;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
                list.Add(node);
            return list;
        }

        public void Dispose()
        {
            m_Skills.Clear();
            m_Levels.Clear();
            m_bLoaded = false;
        }
    }
}
