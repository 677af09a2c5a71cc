using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor
{
    /// <summary>
    /// One skill slot of a hero in battle: the skill, its level, its cooldown and release counts.
    /// The cooldown runs down in Update; the skill can be used again when it reaches zero.
    /// </summary>
    public class HeroSkillModel
    {
        /// <summary>
        /// Tells listeners the cooldown left and the whole cooldown.
        /// </summary>
        public class CDNotifier
        {
            private UnityAction<float, float> m_listeners = null;

            public void AddListener(UnityAction<float, float> fun) { m_listeners += fun; }
            public void RemoveListener(UnityAction<float, float> fun) { m_listeners -= fun; }
            public void Notify(float cur, float total)
            {
                if (m_listeners != null)
                    m_listeners(cur, total);
            }
        }

        public int index = 0;
        public int StartSkillid = 0;
        public bool Active = true;
        public float cdTime = 0f;
        public SkillModel Model = null;
        public SkillLevel LevelModel = null;

        public TSimpleNotifier<int> level = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<bool> IsCanCancel = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> IsCanUse = new TSimpleNotifier<bool>(true);
        public TSimpleNotifier<int> CurReleaseTime = new TSimpleNotifier<int>(1);
        public TSimpleNotifier<int> MaxReleaseTime = new TSimpleNotifier<int>(1);
        public TSimpleNotifier<int> CurSkillIcon = new TSimpleNotifier<int>(0);
        public CDNotifier CurrRaceCDTime = new CDNotifier();
        /// <summary>The cooldown left and its total (SkillCDListener); CurrRaceCDTime is a race's, which no skill has.</summary>
        public CDNotifier CurrCDTime = new CDNotifier();

        private TSimpleNotifier<int> m_ID = new TSimpleNotifier<int>(0);
        private TSimpleNotifier<float> m_CD = new TSimpleNotifier<float>(0f);
        private TSimpleNotifier<bool> m_Active = new TSimpleNotifier<bool>(true);
        private float m_TotalCD = 0f;

        public HeroSkillModel(int slot, int skillID, int skillLevel)
        {
            index = slot;
            StartSkillid = skillID;
            level.Value = skillLevel;
            SetSkill(skillID);
        }

        /// <summary>
        /// Seconds the skill's current level channels for.
        /// </summary>
        public float ChannelTime
        {
            get { return LevelModel != null ? LevelModel.ChantTime : 0f; }
        }

        public int ID
        {
            get { return m_ID.Value; }
        }

        /// <summary>
        /// Puts another skill in the slot (a transform or an upgraded skill), with its level data.
        /// </summary>
        public void SetSkill(int skillID)
        {
            SkillDataManager mgr = TSingleton<SkillDataManager>.GetInstance();
            Model = mgr.GetSkillModel(skillID);
            LevelModel = mgr.GetSkillLevelModel(skillID, Mathf.Max(1, level.Value));
            m_ID.Value = skillID;
        }

        public void SetActive(bool active)
        {
            Active = active;
            m_Active.Value = active;
        }

        /// <summary>
        /// Starts the cooldown after a release: the skill can't be used until it has run down.
        /// </summary>
        public void StartCD(float seconds)
        {
            m_TotalCD = seconds;
            cdTime = seconds;
            m_CD.Value = seconds;
            IsCanUse.Value = seconds <= 0f;
            CurrCDTime.Notify(cdTime, m_TotalCD);
        }

        public void Update(float deltaTime)
        {
            if (cdTime <= 0f)
                return;
            cdTime = Mathf.Max(0f, cdTime - deltaTime);
            m_CD.Value = cdTime;
            CurrCDTime.Notify(cdTime, m_TotalCD);
            if (cdTime <= 0f)
                IsCanUse.Value = true;
        }

        public void AddCDChangedListener(UnityAction<float, float> fun) { m_CD.AddListener(fun); }
        public void RemoveCDChangedListener(UnityAction<float, float> fun) { m_CD.RemoveListener(fun); }
        public void AddIDChangeListener(UnityAction<int, int> fun) { m_ID.AddListener(fun); }
        public void RemoveIDChangeListener(UnityAction<int, int> fun) { m_ID.RemoveListener(fun); }
        public void AddActiveChangedListener(UnityAction<bool, bool> fun) { m_Active.AddListener(fun); }
        public void RemoveChangedListener(UnityAction<bool, bool> fun) { m_Active.RemoveListener(fun); }
    }
}
