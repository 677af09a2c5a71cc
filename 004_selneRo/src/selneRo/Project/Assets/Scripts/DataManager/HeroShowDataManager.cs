/*
 * Answers a hero screen's questions about a hero's passive skill and slotted skills. Skill ids
 * come from the show table, models from SkillDataManager, and icons from HeroPictureManager
 * through a callback. _Get reads the table into m_datas on the first question and keeps it for the
 * life of the process, with no reload or clear. Every public method goes through _Get, and slot
 * lookups also go through _GetSkillID. An unknown role or slot therefore yields 0, and the caller
 * gets null or no callback.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.UIDataManager;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The skills a hero screen shows for each hero, from "configs/HeroShowData" (RoleID,
    /// PassiveSkillID, SkillIDs as "id|id|id" in slot order), with their icons and models.
    /// </summary>
    public class HeroShowDataManager
    {
        private class HeroShowData
        {
            public int PassiveSkillID;
            public List<int> SkillIDs = new List<int>();
        }

        /// <summary>
        /// Created on the first Instance access. Unlike the other managers here, it isn't a
        /// TSingleton and has no Dispose.
        /// </summary>
        private static HeroShowDataManager s_instance;
        private Dictionary<int, HeroShowData> m_datas;

        public static HeroShowDataManager Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new HeroShowDataManager();
                return s_instance;
            }
        }

        public int GetHeroPassiveSkillID(int roleId)
        {
            HeroShowData data = _Get(roleId);
            // 0 for a role the table lacks or whose record has no PassiveSkillID.
            return data != null ? data.PassiveSkillID : 0;
        }

        /// <summary>The model of the hero's skill in that slot (from 0), or null.</summary>
        public SkillModel GetHeroSkillInfo(int roleId, int index)
        {
            int skillId = _GetSkillID(roleId, index);
            if (skillId <= 0)
                return null;
            return TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillId);
        }

        public void GetHeroPassiveSkillIcon(int roleId, Action<Texture2D> callback)
        {
            int skillId = GetHeroPassiveSkillID(roleId);
            // The callback is never invoked when there is no passive skill, so callers must not
            // wait on it.
            if (skillId > 0)
                HeroPictureManager.Instance.GetSkillIconTexture(roleId, skillId, callback);
        }

        /// <summary>Hands the icon of the hero's skill in that slot (from 0) to the callback; nothing for an empty slot.</summary>
        public void GetHeroSkillIcon(int roleId, int index, Action<Texture2D> callback)
        {
            int skillId = _GetSkillID(roleId, index);
            if (skillId > 0)
                HeroPictureManager.Instance.GetSkillIconTexture(roleId, skillId, callback);
        }

        private int _GetSkillID(int roleId, int index)
        {
            HeroShowData data = _Get(roleId);
            // For example, SkillIDs 101|102|103 with index 1 give 102, while index 3 or -1 gives
            // 0.
            if (data == null || index < 0 || index >= data.SkillIDs.Count)
                return 0;
            return data.SkillIDs[index];
        }

        private HeroShowData _Get(int roleId)
        {
            if (m_datas == null)
                _Load();
            HeroShowData data;
            m_datas.TryGetValue(roleId, out data);
            return data;
        }

        private void _Load()
        {
            // Created before the file check, so a missing file is logged once and every hero then
            // has no skills.
            m_datas = new Dictionary<int, HeroShowData>();
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/HeroShowData");
            if (memStream == null)
            {
                Debug.LogError("HeroShowDataManager: configs/HeroShowData not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.Name != "RECORD")
                    continue;
                HeroShowData data = new HeroShowData();
                // A missing PassiveSkillID converts to 0.
                data.PassiveSkillID = Convert.ToInt32(reader["PassiveSkillID"]);
                string skills = reader["SkillIDs"];
                if (!string.IsNullOrEmpty(skills))
                {
                    foreach (string part in skills.Split('|'))
                        data.SkillIDs.Add(Convert.ToInt32(part));
                }
                // Stored under RoleID after its skills are read; a repeated RoleID keeps the last
                // record.
                m_datas[Convert.ToInt32(reader["RoleID"])] = data;
            }
            reader.Close();
        }
    }
}
