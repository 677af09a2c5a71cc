/*
 * Holds the data for one level of one skill. The constructor sets SkillID and Level; LoadFromXML
 * then fills everything else from a single XML node; SkillLevelDataModifier can edit the result
 * afterwards. LoadFromXML reads scalar values through XMLDataHelper.Parse, splits pipe-separated
 * lists, walks numbered attributes such as Effect1, Effect2 until one is missing, and finally
 * fills the hit-time list through _InitCommonAttackKey. The three state-effect lists and the
 * hit-time list are internal, so the modifier can change them in place. Other code reads them
 * through counts, bounds-checked getters and a read-only view, while the guide-effect list is
 * handed out directly. SkillID and Level are never read from XML, so they must come from the
 * constructor.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using evvaRa;
using cybeZo.Helper;

namespace evvaRa.Skill
{
    /// <summary>
    /// 技能--技能等级，一个技能拥有从1级到N级
    /// 而这个类则记录了每个不同等级技能的内容。不同等级技能，
    /// 造成的作用和效果均不同，并且升级需求也不同。
    /// </summary>
    [System.Serializable]
    public class SkillLevel
    {
        #region 属性变量
        /// <summary>
        /// 技能ID
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_SkillID = 0;
        /// <summary>
        /// 技能等级
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_Level = 0;
        /// <summary>
        /// 技能描述
        /// </summary>
        [UnityEngine.SerializeField]
        private string m_Des;
        /// <summary>
        /// 技能短描述
        /// </summary>
        [UnityEngine.SerializeField]
        private string m_ShortReview;
        /// <summary>
        /// 技能冷却时间
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_CDTime = 0;
        /// <summary>
        /// 技能公共冷却时间分组
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_Race = 0;
        /// <summary>
        /// 技能共冷却时间时间
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_RaceCDTime = 0;
        /// <summary>
        /// 技能连击触发时间
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_ComboTime = 0;
        /// <summary>
        /// 技能使用频率GM显示用
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_Frequency = 0;
        /// <summary>
        /// 技能开启等级
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_BasicLevel = 0;
        /// <summary>
        /// 升级所需技能点
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_LevelUpPoint = 0;
        /// <summary>
        /// 升级所需求玩家等级
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_LevelUpActorLevel = 0;
        /// <summary>
        /// 技能的最大使用距离
        /// </summary>
        [UnityEngine.SerializeField]
        private float m_MaxDistance = 0.0f;
        /// <summary>
        /// 硬直时间
        /// </summary>
        [UnityEngine.SerializeField]
        private float m_HurtSettle = 0.0f;
        /// <summary>
        /// 技能作用范围
        /// </summary>
        [UnityEngine.SerializeField]
        private float m_RangeParam1 = 0.0f;
        /// <summary>
        /// 作用角度
        /// </summary>
        [UnityEngine.SerializeField]
        private float m_RangeParam2 = 0.0f;
        /// <summary>
        /// 技能使用次数
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_MaxUseTimes = 0;
        /// <summary>
        /// 技能的吟唱方式
        /// </summary>
        [UnityEngine.SerializeField]
        private SkillModelDefine.ESkillChannelType m_ChantType;
        /// <summary>
        /// 技能引导吟唱时间
        /// </summary>
        [UnityEngine.SerializeField]
        private float m_ChantTime = 0.0f;
        /// <summary>
        /// 技能释放消耗资源类型1
        /// </summary>
        [UnityEngine.SerializeField]
        private SkillModelDefine.ConsumClassType m_ConsumClass1;
        /// <summary>
        /// 技能释放消耗资源类型1具体的值
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_ConsumType1 = 0;
        /// <summary>
        /// 技能释放消耗的资源值1
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_ConsumValue1 = 0;
        /// <summary>
        /// 技能释放消耗资源类型2
        /// </summary>
        [UnityEngine.SerializeField]
        private SkillModelDefine.ConsumClassType m_ConsumClass2;
        /// <summary>
        /// 技能释放消耗资源类型2具体的值
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_ConsumType2 = 0;
        /// <summary>
        /// 技能释放消耗的资源值2
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_ConsumValue2 = 0;

        #region 技能相关特效
        /// <summary>
        /// 技能前摇特效
        /// </summary>
        [UnityEngine.SerializeField]
        private List<int> m_ReleaseSkillEffect = new List<int>();

        /// <summary>
        /// 技能特效列表
        /// </summary>
        [UnityEngine.HideInInspector]
        [UnityEngine.SerializeField]
        internal List<int> m_SkillEffects = new List<int>();

        /// <summary>
        /// 技能负面状态特效
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.HideInInspector]
        internal List<int> m_SkillDeEffects = new List<int>();

        /// <summary>
        /// 技能正面状态特效（主要用于奶妈技能）
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.HideInInspector]
        internal List<int> m_SkillPositiveEffects = new List<int>();
        /// <summary>
        /// 技能的受击时间点
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.HideInInspector]
        internal List<float> m_listAttackPercent = new List<float>();
        /// <summary>
        /// 技能起手特效
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_StartEffect = 0;
        /// <summary>
        /// 手机摇晃特效
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_MobileShake = 0;
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Leaves every field at its initializer value (zeros, empty lists, null strings, enum
        /// value 0) and is reachable only from subclasses.
        /// </summary>
        protected SkillLevel()
        {
        }

        /// <summary>
        /// Assigns the identity through the internal setters; all other data stays at its defaults
        /// until LoadFromXML or SkillLevelDataModifier fills it.
        /// </summary>
        public SkillLevel(int skillID, int level)
        {
            this.SkillID = skillID;
            this.Level = level;
        }
        #endregion

        #region 属性访问器
        /// <summary>
        /// 获取/设置技能ID
        /// </summary>
        public int SkillID
        {
            get { return this.m_SkillID; }
            internal set { this.m_SkillID = value; }
        }
        /// <summary>
        /// 获取/设置技能等级
        /// </summary>
        public int Level
        {
            get { return this.m_Level; }
            internal set { this.m_Level = value; }
        }
        /// <summary>
        /// 技能描述
        /// </summary>
        public string Des
        {
            get { return this.m_Des; }
            // Des is the only property here with a public setter; LoadFromXML always resets it to
            // an empty string because no attribute feeds it.
            set { this.m_Des = value; }
        }
        /// <summary>
        /// 技能短描述
        /// </summary>
        public string ShortReview
        {
            get { return this.m_ShortReview; }
            internal set { this.m_ShortReview = value; }
        }
        /// <summary>
        /// 技能冷却时间
        /// </summary>
        public int CDTime
        {
            get { return this.m_CDTime; }
            internal set { this.m_CDTime = value; }
        }
        /// <summary>
        /// 技能分组
        /// </summary>
        public int Race
        {
            get { return this.m_Race; }
            internal set { this.m_Race = value; }
        }
        /// <summary>
        /// 技能共冷却时间
        /// </summary>
        public int RaceCDTime
        {
            get { return this.m_RaceCDTime; }
            internal set { this.m_RaceCDTime = value; }
        }
        /// <summary>
        /// 技能连击触发时间
        /// </summary>
        public int ComboTime
        {
            get { return this.m_ComboTime; }
            internal set { this.m_ComboTime = value; }
        }
        /// <summary>
        /// 技能使用频率
        /// </summary>
        public int Frequency
        {
            get { return this.m_Frequency; }
            internal set { this.m_Frequency = value; }
        }
        /// <summary>
        /// 技能开启等级
        /// </summary>
        public int BasicLevel
        {
            get { return this.m_BasicLevel; }
            internal set { this.m_BasicLevel = value; }
        }
        /// <summary>
        /// 升级所需技能点
        /// </summary>
        public int LevelUpPoint
        {
            get { return this.m_LevelUpPoint; }
            internal set { this.m_LevelUpPoint = value; }
        }
        /// <summary>
        /// 升级需求玩家等级
        /// </summary>
        public int LevelUpActorLevel
        {
            get { return this.m_LevelUpActorLevel; }
            internal set { this.m_LevelUpActorLevel = value; }
        }
        /// <summary>
        /// 技能的最大使用距离
        /// </summary>
        public float MaxDistance
        {
            get { return this.m_MaxDistance; }
            internal set { this.m_MaxDistance = value; }
        }
        /// <summary>
        /// 硬直时间
        /// </summary>
        public float HurtSettle
        {
            get { return m_HurtSettle; }
            internal set { m_HurtSettle = value; }
        }
        /// <summary>
        /// 技能作用范围
        /// </summary>
        public float RangeParam1
        {
            get { return this.m_RangeParam1; }
            internal set { this.m_RangeParam1 = value; }
        }
        /// <summary>
        /// 作用角度
        /// </summary>
        public float RangeParam2
        {
            get { return this.m_RangeParam2; }
            internal set { this.m_RangeParam2 = value; }
        }
        /// <summary>
        /// 技能使用次数
        /// </summary>
        public int MaxUseTimes
        {
            get { return this.m_MaxUseTimes; }
            internal set { this.m_MaxUseTimes = value; }
        }
        /// <summary>
        /// 技能的吟唱方式
        /// </summary>
        public SkillModelDefine.ESkillChannelType ChantType
        {
            get { return this.m_ChantType; }
            internal set { this.m_ChantType = value; }
        }
        /// <summary>
        /// 技能引导吟唱时间
        /// </summary>
        public float ChantTime
        {
            // Stored as the ChantTime attribute divided by 1000, so 1500 in the data becomes 1.5
            // here.
            get { return this.m_ChantTime; }
            internal set { this.m_ChantTime = value; }
        }
        /// <summary>
        /// 技能释放消耗资源类型1
        /// </summary>
        public SkillModelDefine.ConsumClassType ConsumClass1
        {
            // LoadFromXML passes 1 as the default for ConsumeClass1 and ConsumeClass2, unlike the
            // ConsumeType and ConsumeValue keys, which pass 0.
            get { return this.m_ConsumClass1; }
            internal set { this.m_ConsumClass1 = value; }
        }
        /// <summary>
        /// 技能释放消耗资源值1
        /// </summary>
        public int ConsumType1
        {
            get { return this.m_ConsumType1; }
            internal set { this.m_ConsumType1 = value; }
        }
        /// <summary>
        /// 技能释放消耗的资源值1
        /// </summary>
        public int ConsumValue1
        {
            get { return this.m_ConsumValue1; }
            internal set { this.m_ConsumValue1 = value; }
        }
        /// <summary>
        /// 技能释放消耗资源类型2
        /// </summary>
        public SkillModelDefine.ConsumClassType ConsumClass2
        {
            get { return this.m_ConsumClass2; }
            internal set { this.m_ConsumClass2 = value; }
        }
        /// <summary>
        /// 技能释放消耗资源值2
        /// </summary>
        public int ConsumType2
        {
            get { return this.m_ConsumType2; }
            internal set { this.m_ConsumType2 = value; }
        }
        /// <summary>
        /// 技能释放消耗的资源值2
        /// </summary>
        public int ConsumValue2
        {
            get { return this.m_ConsumValue2; }
            internal set { this.m_ConsumValue2 = value; }
        }

        #region 技能相关特效
        /// <summary>
		/// 技能特效数量
		/// </summary>
		public int SkillEffectCount
		{
			// Counts only the IDs that LoadFromXML kept, which excludes non-positive Effect
			// values, plus any that SkillLevelDataModifier added or changed.
			get { return this.m_SkillEffects.Count; }
		}
        /// <summary>
        /// 技能负面状态特效数量
        /// </summary>
        public int DeActEffectCount
        {
            // Unlike SkillEffectCount, zero-valued DeActEffect attributes are kept on load, so
            // they are counted here too.
            get { return this.m_SkillDeEffects.Count; }
        }
        /// <summary>
        /// 技能正面状态特效数量
        /// </summary>
        public int PositiveEffectCount
        {
            get { return this.m_SkillPositiveEffects.Count; }
        }
        /// <summary>
        /// 前摇特效数量
        /// </summary>
        public int ReleaseSkillEffectCount
        {
            // Counts the entries parsed from the pipe-separated GuideEffect attribute.
            get { return this.m_ReleaseSkillEffect.Count; }
        }
         /// <summary>
        /// 前摇特效数据
        /// </summary>
        public List<int> ReleaseSkillEffect
        {
            // Returns the live list rather than a copy, so changes made by callers are seen by
            // ReleaseSkillEffectCount and GetReleaseSkillEffect.
            get { return this.m_ReleaseSkillEffect; }
        }

        /// <summary>
        /// 技能起手特效
        /// </summary>
        public int StartEffect
        {
            get { return this.m_StartEffect; }
            internal set { m_StartEffect = value; }
        }
        /// <summary>
        /// 手机摇晃特效
        /// </summary>
        public int MobileShake
        {
            get { return this.m_MobileShake; }
            internal set { m_MobileShake = value; }
        }
		/// <summary>
		/// 获取一个技能特效
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool GetSkillEffect( int index, out int value )
		{
			// An index at or past the end returns false with value 0. Only that side is checked,
			// so callers must keep the index non-negative, because a negative one goes straight to
			// the list indexer.
			if ( index >= this.SkillEffectCount )
			{
				value = 0;
				return false;
			}

			value = this.m_SkillEffects[index];
			return true;
		}
        /// <summary>
        /// 获取一个技能非正面特效
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool GetDeActSkillEffect( int index, out int value)
        {
            // Same contract as GetSkillEffect, reading the negative-state list, which may contain
            // zeros loaded from XML.
            if ( index >= this.DeActEffectCount)
            {
                value = 0;
                return false;
            }

            value = this.m_SkillDeEffects[index];
            return true;
        }
        /// <summary>
        /// 获取一个技能正面特效
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool GetPositiveSkillEffect( int index, out int value)
        {
            // Same contract as GetSkillEffect, reading the positive-state list.
            if ( index >= this.PositiveEffectCount)
            {
                value = 0;
                return false;
            }

            value = this.m_SkillPositiveEffects[index];
            return true;
        }
        /// <summary>
        /// 获取前摇特效数据
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetReleaseSkillEffect(int index, out int value)
        {
            // Same contract as GetSkillEffect, reading the guide-effect list parsed from
            // GuideEffect.
            if (index >= this.ReleaseSkillEffectCount)
            {
                value = 0;
                return false;
            }

            value = this.m_ReleaseSkillEffect[index];
            return true;
        }
        #endregion
        #endregion

        #region 成员方法
        /// <summary>
        /// 从xml文件节点初始化
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool LoadFromXML(XmlNode node)
        {
            // A node without an ID attribute is rejected before any field is touched. The ID value
            // itself is not read, since SkillID comes from the constructor.
            if (node.Attributes["ID"] == null)
                return false;
            // Des has no XML source and is cleared on every load.
            this.Des = string.Empty;
            this.ShortReview = XMLDataHelper.Parse(node, "ShortReview", string.Empty) as string;
            // Each scalar is fetched by attribute key with a default argument: CD, Race, RaceTime,
            // ComboTime and BasicLevel pass 1, while the remaining integer and float keys pass 0.
            this.CDTime = (int)XMLDataHelper.Parse(node, "CD", 1);
            this.Race = (int)XMLDataHelper.Parse(node, "Race", 1);
            this.RaceCDTime = (int)XMLDataHelper.Parse(node, "RaceTime", 1);
            this.ComboTime = (int)XMLDataHelper.Parse(node, "ComboTime", 1);
            this.Frequency = (int)XMLDataHelper.Parse(node, "Frequency", 0);
            this.BasicLevel = (int)XMLDataHelper.Parse(node, "BasicLevel", 1);
            this.LevelUpPoint = (int)XMLDataHelper.Parse(node, "NeedPoint", 0);
            this.LevelUpActorLevel = (int)XMLDataHelper.Parse(node, "NeedLevel", 0);
            this.MaxDistance = (float)XMLDataHelper.Parse(node, "MaxDistance", 0.0f);
            this.HurtSettle = (float)XMLDataHelper.Parse(node, "HurtSettle", 0.0f);
            this.RangeParam1 = (float)XMLDataHelper.Parse(node, "RangeParam1", 0.0f);
            this.RangeParam2 = (float)XMLDataHelper.Parse(node, "RangeParam2", 0.0f);
                        #region 消耗类型1
            // The integer is cast to the enum without a range check, so any number in the data
            // becomes an enum value even if no named member matches it.
            this.ConsumClass1 = (SkillModelDefine.ConsumClassType)(int)XMLDataHelper.Parse(node, "ConsumeClass1", 1);
            this.ConsumType1 = (int)XMLDataHelper.Parse(node, "ConsumeType1", 0);
            this.ConsumValue1 = (int)XMLDataHelper.Parse(node, "ConsumeValue1", 0);
                        #endregion

            #region 消耗类型2
            this.ConsumClass2 = (SkillModelDefine.ConsumClassType)(int)XMLDataHelper.Parse(node, "ConsumeClass2", 1);
            this.ConsumType2 = (int)XMLDataHelper.Parse(node, "ConsumeType2", 0); 
            this.ConsumValue2 = (int)XMLDataHelper.Parse(node, "ConsumeValue2", 0); 
            #endregion
            // GuideEffect is a pipe-separated list of integers. For example, "301|302" appends 301
            // and then 302 to m_ReleaseSkillEffect, while an empty string leaves the list
            // untouched.
            string fontString = (string)XMLDataHelper.Parse(node, "GuideEffect", string.Empty);
            if ( fontString != string.Empty)
            {
                Debug.Log(fontString + " : " + 2);
                string[] vStrs = fontString.Split( '|');
                int vValue = 0;
                Debug.Log(fontString + " : " + 3);
                for ( int vIndex = 0; vIndex < vStrs.Length; vIndex++)
                {
                    // Convert.ToInt32 throws FormatException on a non-numeric or empty piece, such
                    // as the middle piece of "301||302". That exception leaves LoadFromXML, with
                    // the fields assigned so far already set.
                    vValue = Convert.ToInt32(vStrs[vIndex]);
                    // Entries are appended without clearing first, so loading twice into the same
                    // instance repeats them. Every list filled below behaves the same way.
                    m_ReleaseSkillEffect.Add(vValue);
                }
            }
            // ShakeEffect, StartEffect and MaxTimes are single integers with 0 as the default.
            this.MobileShake = (int)XMLDataHelper.Parse(node, "ShakeEffect", 0);
            this.StartEffect = (int)XMLDataHelper.Parse(node, "StartEffect", 0);
            this.MaxUseTimes = (int)XMLDataHelper.Parse(node, "MaxTimes", 0);
            // The integer is cast to float before dividing, so 1500 gives 1.5 rather than the
            // truncated 1 of integer division.
            this.ChantTime = ((float)((int)XMLDataHelper.Parse(node, "ChantTime", 0))) / 1000;
            this.ChantType = (SkillModelDefine.ESkillChannelType)XMLDataHelper.Parse(node, "ChantType", 0);
            #region 技能特效
            // 技能特效
            string strEffectID = "Effect";
            int nEffectID = 0;
            // Keys are built 1-based (Effect1, Effect2, and so on), and the loop stops at the
            // first missing key. With Effect1 and Effect3 present but no Effect2, only Effect1 is
            // read.
            string strSelfKey = string.Format("{0}{1}", strEffectID, nEffectID + 1);
            while (node.Attributes[strSelfKey] != null)
            {
                int skillEffect = (int)XMLDataHelper.Parse(node, strSelfKey, 0);
                // Only positive IDs are kept: Effect1="101", Effect2="0", Effect3="102" yields
                // [101, 102]. The DeAct and Positive loops below have no such filter.
                if ( skillEffect > 0)
                {
                    m_SkillEffects.Add( skillEffect );
                }
                ++nEffectID;
                strSelfKey = string.Format("{0}{1}", strEffectID, nEffectID + 1);
            }

            // 技能非正面状态特效
            string strDeActID = "DeActEffect";
            nEffectID = 0;
            strSelfKey = string.Format("{0}{1}", strDeActID, nEffectID + 1);
            // Same 1-based walk over DeActEffect1, DeActEffect2 and so on, adding every parsed
            // value including zero or negatives.
            while (node.Attributes[strSelfKey] != null)
            {
                m_SkillDeEffects.Add((int)XMLDataHelper.Parse(node, strSelfKey, 0));
                ++nEffectID;
                strSelfKey = string.Format("{0}{1}", strDeActID, nEffectID + 1);
            }

            // 技能正面状态特效
            string strPositiveID = "PositiveEffect";
            nEffectID = 0;
            strSelfKey = string.Format("{0}{1}", strPositiveID, nEffectID + 1);
            // Same 1-based walk over PositiveEffect1, PositiveEffect2 and so on, also keeping
            // every value.
            while (node.Attributes[strSelfKey] != null)
            {
                m_SkillPositiveEffects.Add((int)XMLDataHelper.Parse(node, strSelfKey, 0));
                ++nEffectID;
                strSelfKey = string.Format("{0}{1}", strPositiveID, nEffectID + 1);
            }
            #endregion
            // Runs after all effect lists are filled and only appends to m_listAttackPercent. Its
            // exceptions from bad numbers still propagate out of LoadFromXML, so true is returned
            // only after it finishes.
            _InitCommonAttackKey( node);
            return true;
        }
        public IList<float> GetCommonAttackKeys()
        {
            // AsReadOnly wraps rather than copies, so the returned view reflects later edits made
            // through SkillLevelDataModifier.
            return m_listAttackPercent.AsReadOnly();
        }

        protected void _InitCommonAttackKey(XmlNode node)
        {
            // Each trigger attribute is read only if the previous step succeeded. Without
            // EffectTriggle1, or with a negative value there, the list stays empty and
            // EffectTriggle2 and EffectTriggle3 are ignored.
            if (node.Attributes["EffectTriggle1"] == null)
            {
                return;
            }

            // Parsed with Convert.ToInt32 directly, so a non-numeric value throws out of
            // LoadFromXML.
            Int32 nTriggleTime = Convert.ToInt32(node.Attributes["EffectTriggle1"].Value);
            if (nTriggleTime < 0)
            {
                return;
            }
            // The first key is divided by 1000, so 250 becomes 0.25.
            float fTriggleTime = (nTriggleTime / 1000.0f);
            m_listAttackPercent.Add(fTriggleTime);

            if (node.Attributes["EffectTriggle2"] == null)
            {
                return;
            }

            String strLargeEffectTime = node.Attributes["EffectTriggle2"].Value.ToString();
            char[] separator = { '|' };
            String[] strs = strLargeEffectTime.Split(separator);
            if (strs.Length < 1)
            {
                return;
            }
            for (int nIndex = 0; nIndex < strs.Length; nIndex++)
            {
                nTriggleTime = Convert.ToInt32(strs[nIndex]);
                // Keys from EffectTriggle2 and EffectTriggle3 are divided by 100 instead, so
                // "40|75" adds 0.4 and 0.75. A piece of 150 would add 1.5, a value AddAttackKey
                // refuses when it is added through the modifier.
                fTriggleTime = (nTriggleTime / 100.0f);
                m_listAttackPercent.Add(fTriggleTime);
            }


            // EffectTriggle3 is consulted only when EffectTriggle2 exists, and its keys are
            // appended after those of EffectTriggle2.
            if (node.Attributes["EffectTriggle3"] == null)
            {
                return;
            }

            String strEffectTime = node.Attributes["EffectTriggle3"].Value.ToString();
            String[] strs2 = strEffectTime.Split(separator);
            if (strs2.Length < 1)
            {
                return;
            }
            for (int nIndex = 0; nIndex < strs2.Length; nIndex++)
            {
                nTriggleTime = Convert.ToInt32(strs2[nIndex]);
                fTriggleTime = (nTriggleTime / 100.0f);
                m_listAttackPercent.Add(fTriggleTime);
            }
        }
        #endregion
    }

    /// <summary>
    /// Edits a SkillLevel in place: scalar properties are set by name through reflection, and the
    /// effect and hit-time lists are changed through their internal fields. It has no fields of its
    /// own, so one instance can serve any number of SkillLevel objects.
    /// </summary>
    public class SkillLevelDataModifier
    {
        public SkillLevelDataModifier()
        {

        }

        /// <summary>
        /// 修改对应的Level数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="varName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool ModifyData(SkillLevel data, string varName, object value)
        {
            // data must be non-null, because data.GetType() is called before any check.
            bool ret = false;
            // GetProperties returns only public properties of the runtime type. varName must
            // therefore match a public property name exactly, case included, such as "CDTime".
            PropertyInfo[] infos = data.GetType().GetProperties();
            foreach (PropertyInfo info in infos)
            {
                if (info.Name == varName)
                {
                    try
                    {
                        // A property without a setter, such as SkillEffectCount, or a value whose
                        // type cannot be assigned makes SetValue throw. The exception is caught
                        // here and reported as false; an unknown name also returns false.
                        info.SetValue(data, value, null);
                        ret = true;
                    }
                    catch (Exception)
                    {
                        ret = false;
                    }
                }
            }

            return ret;
        }

       #region 特效
        /// <summary>
        /// 增加技能特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="effectID"></param>
        /// <returns></returns>
        public bool AddSkillEffect(SkillLevel data, int effectID)
        {
            // data must be non-null here, since only the Modify methods test for null. An ID
            // already in the list is refused, so this path never adds a repeat.
            if (data.m_SkillEffects.Contains(effectID))
                return false;

            data.m_SkillEffects.Add(effectID);
            return true;
        }

        public bool ModifySkillEffect(SkillLevel data, int index, int effectID)
        {
            if (data == null)
                return false;

            // Only the upper bound is checked, so index must also be non-negative. The slot is
            // overwritten even if effectID already appears elsewhere, which can produce repeats
            // that AddSkillEffect would refuse.
            if (index >= data.m_SkillEffects.Count)
                return false;

            data.m_SkillEffects[index] = effectID;
            return true;
        }

        /// <summary>
        /// 移除技能特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="effectID"></param>
        /// <returns></returns>
        public bool RemoveSkillEffect(SkillLevel data, int effectID)
        {
            if (!data.m_SkillEffects.Contains(effectID))
                return false;

            // List.Remove drops only the first equal entry. If the list holds repeats, from XML or
            // from the Modify methods, later copies remain.
            data.m_SkillEffects.Remove(effectID);
            return true;
        }

        /// <summary>
        /// 增加技能非正面状态特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="effectID"></param>
        /// <returns></returns>
        public bool AddSkillDeEffect(SkillLevel data, int effectID)
        {
            // Same duplicate rule as AddSkillEffect, applied to the negative-state list.
            if (data.m_SkillDeEffects.Contains(effectID))
                return false;

            data.m_SkillDeEffects.Add(effectID);
            return true;
        }

        public bool ModifySkillDeEffect(SkillLevel data, int index,int effectID)
        {
            if (data == null)
                return false;

            // Same bounds and overwrite rules as ModifySkillEffect, for the negative-state list.
            if (index >= data.m_SkillDeEffects.Count)
                return false;

            data.m_SkillDeEffects[index] = effectID;
            return true;
        }

        /// <summary>
        /// 移除技能非正面状态特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="effectID"></param>
        /// <returns></returns>
        public bool RemoveSkillDeEffect(SkillLevel data, int effectID)
        {
            // Removes only the first match; zeros loaded from XML can be removed by passing 0.
            if (!data.m_SkillDeEffects.Contains(effectID))
                return false;

            data.m_SkillDeEffects.Remove(effectID);
            return true;
        }

        /// <summary>
        /// 增加技能正面状态特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="effectID"></param>
        /// <returns></returns>
        public bool AddPositiveSkillEffect(SkillLevel data, int effectID)
        {
            // Same duplicate rule as AddSkillEffect, applied to the positive-state list.
            if (data.m_SkillPositiveEffects.Contains(effectID))
                return false;

            data.m_SkillPositiveEffects.Add(effectID);
            return true;
        }

        public bool ModifyPositiveSkillEffect(SkillLevel data, int index, int effectID)
        {
            if (data == null)
                return false;

            // Same bounds and overwrite rules as ModifySkillEffect, for the positive-state list.
            if (index >= data.m_SkillPositiveEffects.Count)
                return false;

            data.m_SkillPositiveEffects[index] = effectID;
            return true;
        }

        /// <summary>
        /// 移除技能正面状态特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="effectID"></param>
        /// <returns></returns>
        public bool RemovePositiveSkillEffect(SkillLevel data, int effectID)
        {
            // Removes only the first equal entry from the positive-state list.
            if (!data.m_SkillPositiveEffects.Contains(effectID))
                return false;

            data.m_SkillPositiveEffects.Remove(effectID);
            return true;
        }
        #endregion

        #region 受击时间点
        /// <summary>
        /// 增加Attack表驱动时间点
        /// </summary>
        /// <param name="data"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public bool AddAttackKey(SkillLevel data, float percent)
        {
            // Values above 1.0 are refused, while zero and negatives pass. The duplicate check
            // uses exact float equality, so 0.3f and a computed 0.30000001f count as different
            // keys.
            if (percent > 1.0f)
                return false;

            if (data.m_listAttackPercent.Contains(percent))
                return false;

            data.m_listAttackPercent.Add(percent);
            return true;
        }

        public bool ModifyAttackKey(SkillLevel data, int index, float percent)
        {
            if (data == null)
                return false;
            // Applies the same upper limit of 1.0 as AddAttackKey but no duplicate check, so two
            // equal keys can result.
            if (percent > 1.0f)
                return false;
            // index must be non-negative, because only the upper bound is tested before the write.
            if (index >= data.m_listAttackPercent.Count)
                return false;

            data.m_listAttackPercent[index] = percent;
            return true;
        }

        /// <summary>
        /// 移除Attack表驱动时间点
        /// </summary>
        /// <param name="data"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public bool RemoveAttackKey(SkillLevel data, float percent)
        {
            // Matches by exact float equality and removes only the first equal entry, so a key
            // must be passed with exactly the stored value, for example one taken from
            // GetCommonAttackKeys.
            if (!data.m_listAttackPercent.Contains(percent))
                return false;

            data.m_listAttackPercent.Remove(percent);
            return true;
        }
        #endregion
    }
}
