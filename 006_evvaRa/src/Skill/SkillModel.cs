/*
 * SkillModel holds one skill's table data in Unity-serialized private fields behind properties.
 * Most of those properties have internal setters, so Name and Desc are the only properties that
 * can be set from outside the assembly. LoadFromXML fills nearly every field from an XmlNode, one
 * named field at a time. It turns '|'-separated strings into lists through ParseToLst, which
 * clears the target list before refilling it, so loading again replaces entries instead of
 * appending them. SkillModelModifier writes any public property of a model by name through
 * reflection and reports through its result whether the write went through.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using UnityEngine;
using cybeZo.Helper;

namespace evvaRa.Skill
{
    /// <summary>
    /// Serializable lets Unity store the model, together with every private field marked
    /// SerializeField, as part of whatever object serializes it.
    /// </summary>
    [System.Serializable]
	public class SkillModel
	{
        /// <summary>
        /// Leaves ID at 0 and every other field at its initializer. Being protected, it can be
        /// called only from this class and its subclasses.
        /// </summary>
        protected SkillModel()
        {

        }
        /// <summary>
        /// Outside this class the ID is chosen here, because the ID property has a private setter.
        /// Every other field keeps its initializer until LoadFromXML or a setter changes it.
        /// </summary>
        public SkillModel(int id)
        {
            ID = id;
        }
		#region 表格属性

        /// <summary>
        ///  技能ID
        /// </summary>
        [SerializeField]
        private int m_id;
        public int ID
        {
            get { return m_id; }
            private set { m_id = value; }
        }

        /// <summary>
        /// 技能名字
        /// </summary>
        [SerializeField]
        private string m_strName = string.Empty;
        /// <summary>
        /// Name and Desc are the only properties with public setters, yet LoadFromXML resets both
        /// to empty instead of reading them.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// 技能描述
        /// </summary>
        [SerializeField]
        private string m_strDes = string.Empty;
        public string Desc
        {
            get { return m_strDes; }
            set { m_strDes = value; }
        }

        /// <summary>
        /// 技能ICON
        /// </summary>
        [SerializeField]
        private string m_strIcon = string.Empty;
        public string Icon
        {
            get { return m_strIcon; }
            internal set { m_strIcon = value; }
        }


        /// <summary>
        ///  基础等级
        /// </summary>
        [SerializeField]
        private int m_basicLevel = 0;
        /// <summary>
        /// The field starts at 0, while LoadFromXML passes 1 as the default argument for
        /// BasicLevel, so the 0 holds only until a load runs.
        /// </summary>
        public int BasicLevel
        {
            get { return m_basicLevel; }
            internal set { m_basicLevel = value; }
        }

        /// <summary>
        /// 最高等级
        /// </summary>
        [SerializeField]
        private int m_maxLevel = 1;
        /// <summary>
        /// MaxLevel starts at 1, and LoadFromXML also passes 1 as its default argument, so both
        /// paths agree.
        /// </summary>
        public int MaxLevel
        {
            get { return m_maxLevel; }
            internal set { m_maxLevel = value; }
        }
        /// <summary>
        /// 技能释放类型
        /// </summary>
        [SerializeField]
        private Skill.SkillModelDefine.ESkillReleaseType m_ReleaseType;
        /// <summary>
        /// LoadFromXML reads ReleaseType with ESRT_INST as the default argument and casts the int
        /// to the enum without a range check.
        /// </summary>
        public Skill.SkillModelDefine.ESkillReleaseType ReleaseType
        {
            get { return m_ReleaseType; }
            internal set { m_ReleaseType = value; }
        }
        /// <summary>
        /// 技能作用空间数据
        /// </summary>
        [SerializeField]
        private Skill.SkillModelDefine.ESkillOperationType m_OprationType;
        /// <summary>
        /// Loaded from the OperationType field. Its numeric value also becomes TargetSelectType
        /// when that field comes back as ESTSP_NONE.
        /// </summary>
        public Skill.SkillModelDefine.ESkillOperationType OprationType
        {
            get { return m_OprationType; }
            internal set { m_OprationType = value; }
        }

        /// <summary>
        /// 技能 鼠标选择类型，控制自动选择敌人，选择队友，
        /// </summary>
        [SerializeField]
        private Skill.SkillModelDefine.ESkillTargetSelectType m_TargetSelectType;
        /// <summary>
        /// Set straight from the node or, when that gives ESTSP_NONE, copied numerically from
        /// OprationType inside LoadFromXML.
        /// </summary>
        public Skill.SkillModelDefine.ESkillTargetSelectType TargetSelectType
        {
            get { return m_TargetSelectType; }
            internal set { m_TargetSelectType = value; }
        }

        /// <summary>
        /// 技能队友可选类型 二进制表示 由位运算得到值
        /// </summary>
        [SerializeField]
        private System.Int32 m_TeamTargetMask;
        /// <summary>
        /// A bit mask loaded as a plain int from the TeamTargetType field. For example, 5 (binary
        /// 101) sets bits 0 and 2, each bit allowing one kind of teammate as a target.
        /// </summary>
        public System.Int32 TeamTargetMask
        {
            get { return m_TeamTargetMask; }
            internal set { m_TeamTargetMask = value; }
        }
        /// <summary>
        /// 技能敌人可选类型 二进制表示 由位运算得到值
        /// </summary>
        [SerializeField]
        private System.Int32 m_EnemyTagetMask;
        /// <summary>
        /// The enemy counterpart of TeamTargetMask, loaded as a plain int from the EnemyTargetType
        /// field, so 6 (binary 110) sets bits 1 and 2.
        /// </summary>
        public System.Int32 EnemyTagetMask
        {
            get { return m_EnemyTagetMask; }
            internal set { m_EnemyTagetMask = value; }
        }

        /// <summary>
        /// 技能作用范围数据
        /// </summary>
        [SerializeField]
        private SkillModelDefine.ESkillShowType m_ShowRangeType;
        /// <summary>
        /// Loaded from the RangeType field with 1 as the default argument.
        /// </summary>
        public SkillModelDefine.ESkillShowType ShowRangeType
        {
            get { return m_ShowRangeType; }
            internal set { m_ShowRangeType = value; }
        }

        /// <summary>
        /// 技能作用范围参数1
        /// </summary>
        [SerializeField]
        private float m_RangeParam1;
        public float RangeParam1
        {
            get { return m_RangeParam1; }
            internal set { m_RangeParam1 = value; }
        }

        /// <summary>
        /// 技能作用范围参数2
        /// </summary>
        [SerializeField]
        private float m_RangeParam2;
        public float RangeParam2
        {
            get { return m_RangeParam2; }
            internal set { m_RangeParam2 = value; }
        }

        /// <summary>
        /// 技能显示类型
        /// </summary>
        [SerializeField]
        private Skill.SkillModelDefine.ESkillShowCenterType m_CenterType;
        /// <summary>
        /// Loaded from the CenterType field with 1 as the default argument, which is ESSCT_SELF.
        /// </summary>
        public Skill.SkillModelDefine.ESkillShowCenterType CenterType {
            get { return m_CenterType; }
            internal set { m_CenterType = value; }
        }

        /// <summary>
        /// 技能施放时是否可以打断当前技能并施放
        /// </summary>
        [SerializeField]
        private bool m_CanStopMove;
        /// <summary>
        /// Loaded from the IsStop field. Only a stored 1 gives true.
        /// </summary>
        public bool CanStopMove {
            get { return m_CanStopMove; }
            internal set { m_CanStopMove = value; }
        }

        /// <summary>
        /// 技能能否被道具升级影响
        /// </summary>
        [SerializeField]
        private bool m_CanLevelUpByItem;
        /// <summary>
        /// Loaded from the IsItemLevelUp field. Only a stored 1 gives true, and the default
        /// argument is 1.
        /// </summary>
        public bool CanLevelUpByItem
        {
            get { return m_CanLevelUpByItem; }
            internal set { m_CanLevelUpByItem = value; }
        }

        /// <summary>
        /// 预施放特效
        /// </summary>
        [SerializeField]
        private int m_PreReleaseEffect;
        public int PreReleaseEffect
        {
            get { return m_PreReleaseEffect; }
            internal set { m_PreReleaseEffect = value; }
        }

        /// <summary>
        /// 技能施放动作
        /// </summary>
        [SerializeField]
        private string m_SkillAnimation;
        public string SkillAnimation
        {
            get { return m_SkillAnimation; }
            internal set { m_SkillAnimation = value; }
        }
        
        /// <summary>
        /// 技能动作速度加快1倍
        /// </summary>
        [SerializeField]
        private int m_SKillAnimSpeed;
        /// <summary>
        /// Loaded as an int from the field of the same name, with 0 as the default argument.
        /// </summary>
        public int SKillAnimSpeed
        {
            get { return m_SKillAnimSpeed; }
            internal set { m_SKillAnimSpeed = value; }
        }

        /// <summary>
        /// 触发技能特效
        /// </summary>
        [SerializeField]
        private List<int> m_ReleaseEffect = new List<int>();
        /// <summary>
        /// The setter can swap in another list. LoadFromXML fills whatever list the field holds at
        /// that moment through ParseToLst, so a caller holding that same list sees it cleared and
        /// refilled.
        /// </summary>
        public List<int> ReleaseEffect
        {
            get { return m_ReleaseEffect; }
            internal set { m_ReleaseEffect = value; }
        }

        /// <summary>
        /// 触发技能声音
        /// </summary>
        [SerializeField]
        private int m_Sound;
        public int Sound
        {
            get { return m_Sound; }
            internal set { m_Sound = value; }
        }

        /// <summary>
        /// 飞行特效
        /// </summary>
        [SerializeField]
        private int m_FlyEffect;
        public int FlyEffect
        {
            get { return m_FlyEffect; }
            internal set { m_FlyEffect = value; }
        }

        /// <summary>
        /// 区域特效
        /// </summary>
        [SerializeField]
        private int m_AreaEffect;
        public int AreaEffect
        {
            get { return m_AreaEffect; }
            internal set { m_AreaEffect = value; }
        }

        /// <summary>
        /// 能否移动施法
        /// </summary>
        [SerializeField]
        private bool m_Moveable;

        /// <summary>
        /// Loaded from the Moveable field with 0 as the default argument, so the flag stays false
        /// unless the node stores exactly 1.
        /// </summary>
        public bool Moveable
        {
            get { return m_Moveable; }
            internal set { m_Moveable = value; }
        }

        /// <summary>
        /// 是否影响CD
        /// </summary>
        [SerializeField]
        private SkillModelDefine.EMSkillCDType m_ModifySkillCDType;
        /// <summary>
        /// Loaded from the ModifySkillCDType field with MSkill_NormalCD as the default argument.
        /// </summary>
        public SkillModelDefine.EMSkillCDType ModifySkillCDType
        {
            get { return m_ModifySkillCDType; }
            internal set { m_ModifySkillCDType = value; }
        }

        /// <summary>
        /// 是否打断平a(不是打断普通攻击技能)
        /// </summary>
        [SerializeField]
        private bool m_IsChangeAttack = true;
        /// <summary>
        /// Starts true here, and LoadFromXML also uses a default argument of 1, so both paths begin
        /// from true.
        /// </summary>
        public bool IsChangeAttack
        {
            get { return m_IsChangeAttack; }
            internal set { m_IsChangeAttack = value; }
        }

        /// <summary>
        /// 技能类型
        /// </summary>
        [SerializeField]
        SkillModelDefine.ESkillType m_SkillType;
        /// <summary>
        /// Loaded from the SkillType field, with NONE as the default argument.
        /// </summary>
        public SkillModelDefine.ESkillType SkillType
        {
            get { return m_SkillType; }
            internal set { m_SkillType = value; }
        }

        /// <summary>
        /// 是否被击打断
        /// </summary>
        [SerializeField]
        private bool m_HitInterruptSKill;
        public bool HitInterruptSKill
        {
            get { return m_HitInterruptSKill; }
            internal set { m_HitInterruptSKill = value; }
        }

        /// <summary>
        /// Public and hidden from the Inspector, yet still serialized. LoadFromXML fills it from
        /// UseStateCheckList through ParseToLst, which drops zero entries.
        /// </summary>
        [HideInInspector()]
        [SerializeField]
        public List<int> m_listSkillUseStateChecker = new List<int>();

        /// <summary>
        /// 技能使用检查类型，用于判断技能使用状态，是玩家设置的类型 
        /// </summary>
        [SerializeField]
        private SkillModelDefine.StateCheckerType m_eUseStateCheckerType = SkillModelDefine.StateCheckerType.StateCheckerAllFalse;
        /// <summary>
        /// The field initializer and LoadFromXML's default argument are both StateCheckerAllFalse.
        /// </summary>
        public SkillModelDefine.StateCheckerType UseStateCheckerType
        {
            get { return m_eUseStateCheckerType; }
            internal set { m_eUseStateCheckerType = value; }
        }

        [SerializeField]
        [HideInInspector()]
        public List<string> m_ListSkillUsePlayerState = new List<string>();

        /// <summary>
        ///技能子节点技能ID
        /// </summary>
        [SerializeField]
        [HideInInspector()]
        public List<int> m_listChildSkill = new List<int>();

		#endregion

		/// <summary>
		/// Clears lst, then splits strNode on '|' and adds each piece that parses to a non-zero
		/// int, keeping their order. An empty string leaves lst empty.
		/// </summary>
		static void ParseToLst(string strNode, List<int> lst)
        {
            lst.Clear();
            if (strNode != string.Empty)
            {
                string[] strNodeArray = strNode.Split('|');
                for (int i = 0; i < strNodeArray.Length; i++)
                {
                    try
                    {
                        int outVal = int.Parse(strNodeArray[i]);
                        // Zero works as a filler and is dropped, so "101|0|205" gives [101, 205].
                        if (outVal != 0)
                        {
                            lst.Add(outVal);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A piece that does not parse is logged and skipped while the rest are
                        // still read. This covers an empty piece, as in "1||2", and a number
                        // beyond int range. So "101|abc|205" gives [101, 205] with one logged
                        // error.
                        Debug.LogError(string.Format("ParseToLst failed {0}", ex));
                    }
                }
            }
        }

        /// <summary>
        /// Works like ParseToLst but keeps the pieces as strings, unconverted. Empty pieces are
        /// skipped silently instead of logged, so "A||B" gives ["A", "B"].
        /// </summary>
        static void ParseToPlayerStateList(string strNode, List<string> mList)
        {
            mList.Clear();
            if (strNode != string.Empty)
            {
                string[] strNodeArray = strNode.Split('|');
                for (int i = 0; i < strNodeArray.Length; i++)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(strNodeArray[i]))
                        {
                            continue;
                        }
                        mList.Add(strNodeArray[i]);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(string.Format("ParseToLst failed {0}", ex));
                    }
                }
            }
        }
        /// <summary>
        /// Always returns true. Each field is read by name through XMLDataHelper.Parse with a
        /// default argument, and the boxed result is cast to the property's type.
        /// </summary>
        public bool LoadFromXML(XmlNode node)
        {
            // Cleared instead of read from the node, so a Name or Desc set before loading is lost.
            Name = string.Empty;
            Desc = string.Empty;
            Icon = (string)XMLDataHelper.Parse(node, "Icon", string.Empty);
            BasicLevel = (int)XMLDataHelper.Parse(node, "BasicLevel", 1);
            MaxLevel = (int)XMLDataHelper.Parse(node, "MaxLevel", 1);
            ReleaseType = (SkillModelDefine.ESkillReleaseType)(int)XMLDataHelper.Parse(node, "ReleaseType", (int)SkillModelDefine.ESkillReleaseType.ESRT_INST);
            OprationType = (SkillModelDefine.ESkillOperationType)(int)XMLDataHelper.Parse(node, "OperationType", (int)SkillModelDefine.ESkillOperationType.ESOP_TARGET);
            TargetSelectType = (SkillModelDefine.ESkillTargetSelectType)(int)XMLDataHelper.Parse(node, "TargetSelectType", (int)SkillModelDefine.ESkillTargetSelectType.ESTSP_NONE);
            // When TargetSelectType is ESTSP_NONE (0), it takes OprationType's numeric value.
            // OperationType 3 (ESOP_DIR) gives 3 (ESTSP_DIR), and 4 (ESOP_AREA) gives ESTSP_AREA.
            // An OprationType of ESOP_NONE leaves it at ESTSP_NONE.
            if (TargetSelectType == SkillModelDefine.ESkillTargetSelectType.ESTSP_NONE)
            {
                TargetSelectType = (SkillModelDefine.ESkillTargetSelectType)OprationType;
            }
            // The XML field names differ from the property names: TeamTargetType feeds
            // TeamTargetMask, and EnemyTargetType feeds EnemyTagetMask.
            TeamTargetMask = (int)XMLDataHelper.Parse(node, "TeamTargetType", 0);
            EnemyTagetMask = (int)XMLDataHelper.Parse(node, "EnemyTargetType", 0);
            ShowRangeType = (SkillModelDefine.ESkillShowType)(int)XMLDataHelper.Parse(node, "RangeType", 1);
            CenterType = (SkillModelDefine.ESkillShowCenterType)(int)XMLDataHelper.Parse(node, "CenterType", 1);
            RangeParam1 = (float)XMLDataHelper.Parse(node, "RangeParam1", 0f);
            RangeParam2 = (float)XMLDataHelper.Parse(node, "RangeParam2", 0f);

            // Only a stored 1 gives true, so 0, 2 and -1 all give false. IsStop feeds CanStopMove
            // and IsItemLevelUp feeds CanLevelUpByItem, both with a default argument of 1.
            CanStopMove = (int)XMLDataHelper.Parse(node, "IsStop", 1) == 1 ? true : false;
            CanLevelUpByItem = (int)XMLDataHelper.Parse(node, "IsItemLevelUp", 1) == 1 ? true : false;

            // More field names differ from their properties: PreReleaseFX feeds PreReleaseEffect,
            // and ReleaseMotion feeds SkillAnimation.
            SKillAnimSpeed = (int)XMLDataHelper.Parse(node, "SKillAnimSpeed", 0);
            PreReleaseEffect = (int)XMLDataHelper.Parse(node, "PreReleaseFX", 0);
            SkillAnimation = (string)XMLDataHelper.Parse(node, "ReleaseMotion", string.Empty);
            // ReleaseFX is a '|'-separated string of effect IDs. ParseToLst refills
            // m_ReleaseEffect from it in place, without allocating a new list.
            string strNode = (string)XMLDataHelper.Parse(node, "ReleaseFX", string.Empty);
            ParseToLst(strNode, m_ReleaseEffect);
            // ReleaseSE feeds Sound, FlyFX feeds FlyEffect, and GroundFX feeds AreaEffect.
            Sound = (int)XMLDataHelper.Parse(node, "ReleaseSE", 0);
            FlyEffect = (int)XMLDataHelper.Parse(node, "FlyFX", 0);
            AreaEffect = (int)XMLDataHelper.Parse(node, "GroundFX", 0);
            SkillType = (SkillModelDefine.ESkillType)XMLDataHelper.Parse(node, "SkillType", (int)SkillModelDefine.ESkillType.NONE);
            Moveable = (int)XMLDataHelper.Parse(node, "Moveable", 0) == 1 ? true : false;
            UseStateCheckerType = (SkillModelDefine.StateCheckerType)XMLDataHelper.Parse(node, "UseStateCheckType", (int)SkillModelDefine.StateCheckerType.StateCheckerAllFalse);
            // UseStateCheckList is parsed like ReleaseFX into m_listSkillUseStateChecker.
            string strNodeStatePre = (string)XMLDataHelper.Parse(node, "UseStateCheckList", string.Empty);
            ParseToLst(strNodeStatePre, m_listSkillUseStateChecker);
            ModifySkillCDType = (SkillModelDefine.EMSkillCDType)XMLDataHelper.Parse(node, "ModifySkillCDType", (int)SkillModelDefine.EMSkillCDType.MSkill_NormalCD);
            string strNodeChild = (string)XMLDataHelper.Parse(node, "ChildSkills", string.Empty);
            ParseToLst(strNodeChild, m_listChildSkill);
            // HitInterruptSKill is read from the DeadDownPro1 field. As with the other flags, only
            // 1 gives true.
            HitInterruptSKill = (int)XMLDataHelper.Parse(node, "DeadDownPro1", 0) == 1 ? true : false;
            IsChangeAttack = (int)XMLDataHelper.Parse(node, "IsChangeAttack", 1) == 1 ? true : false;

            return true;
        }
        
        /// <summary>
        /// Neither initialized here nor touched by LoadFromXML, so it stays null until other code
        /// assigns it.
        /// </summary>
        public List<SkillLevel> m_lstSkillLv;
		
	}

    public class SkillModelModifier
    {
        public SkillModelModifier()
        {

        }

        /// <summary>
        /// Scans the public properties of data's runtime type and sets the one named varName to
        /// value. Returns true only if a matching property was set without an exception. An unknown
        /// name gives false. ModifyData(model, "Name", "Fire") sets Name, while ModifyData(model,
        /// "Name", 5) returns false because an int is not a string.
        /// </summary>
        public bool ModifyData(SkillModel data, string varName, object value)
        {
            bool ret = false;
            foreach (PropertyInfo info in data.GetType().GetProperties())
            {
                // The comparison is ordinal and case-sensitive, so "name" does not match Name.
                if (info.Name == varName)
                {
                    try
                    {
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
    }
}
