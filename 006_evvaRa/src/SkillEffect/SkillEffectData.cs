/*
 * Holds one skill effect's configuration, including effect indices, target masks and counts,
 * timing, buff stacking and dispel rules, ten numeric parameters and critical and vampire
 * settings, and keeps a collection of these records in a Unity asset. SkillEffectData is filled
 * from one XML node by LoadFromXML, which splits '|'-separated attributes into int lists and
 * divides some numbers by 1000 or 100 before storing them. SkillEffectDataObject, a
 * ScriptableObject, keeps the records in a serialized list and looks them up by ID with a linear
 * search or copies them into a dictionary. SkillEffectDataObjectModifier is the editing path: it
 * adds records so that the list stays unique and sorted by ID, removes or clears them, and writes
 * the internal fields and list slots that SkillEffectData exposes only for reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using cybeZo;
using cybeZo.Helper;

namespace evvaRa.SkillEffect
{
    /// <summary>
    /// 技能效果数据
    /// </summary>
    [Serializable]
    public class SkillEffectData
    {      

        /// <summary>
        /// 效果ID
        /// </summary>
        [SerializeField]
        int m_id = 0;
        /// <summary>
        /// 效果ID
        /// </summary>
        public int ID
        {
            // ID has a private setter, so in the shown code it is assigned only by the
            // SkillEffectData(int) constructor; LoadFromXML checks that the ID attribute exists
            // but never writes this value.
            get
            {
                return m_id;
            }
            private set
            {
                m_id = value;
            }
        }
        /// <summary>
        /// 名字
        /// </summary>
        [SerializeField]
        string m_name = string.Empty;
        /// <summary>
        /// 名字
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            internal set
            {
                m_name = value;
            }
        }
        /// <summary>
        /// 以下索引均为StringTable中的行数
        /// </summary>
        /// 
        [HideInInspector]//隐藏以避免警示
        [SerializeField]
        List<int> m_listAttackedEffects = new List<int>();
        //被击特效索引
        #region Read only
        /// <summary>
        /// 被击特效索引
        /// </summary>
        public List<int> AttackedEffects { get { return m_listAttackedEffects; } }
        #endregion
        /// <summary>
        /// Read from the OtherEffect attribute with fallback 0; the property below has no setter,
        /// so LoadFromXML writes the field itself.
        /// </summary>
        [HideInInspector]//隐藏以避免警示
        [SerializeField]
        int m_OtherEffect = 0;
        /// <summary>
        /// 表现特效
        /// </summary>
        public int OtherEffect { get { return m_OtherEffect; } }

        /// <summary>
        /// Filled from the TargetCriticalFX attribute; the property hands out the live list, so
        /// SetCritEffects and any caller change the stored entries directly.
        /// </summary>
        [SerializeField]
        List<int> m_listAttackedCritEffects = new List<int>();
        //暴击被击特效索引
        /// <summary>
        /// 暴击被击特效索引
        /// </summary>
        public List<int> AttackedCritEffects { get { return m_listAttackedCritEffects; } }

        /// <summary>
        /// Read from TargetSound with fallback 0 and stored without scaling.
        /// </summary>
        [SerializeField]
        int m_atkSound = 0;//受击音效索引
        /// <summary>
        /// 受击音效索引
        /// </summary>
        public int AttackedSound
        {
            get
            {
                return m_atkSound;
            }
            internal set
            {
                m_atkSound = value;
            }
        }

        /// <summary>
        /// Read from TeamEffectTarget with fallback 0; EnemyTargetMask below is read the same way
        /// from EnemyEffectTarget.
        /// </summary>
        [SerializeField]
        int m_teamTarMask = 0;
        /// <summary>
        /// 允许释放的友方目标掩码
        /// </summary>
        public int TeamTargetMask
        {
            get
            {
                return m_teamTarMask;
            }
            internal set
            {
                m_teamTarMask = value;
            }
        }

        [SerializeField]
        int m_enemyTarMask = 0;//允许释放的敌方目标掩码
        /// <summary>
        /// 允许释放的敌方目标掩码
        /// </summary>
        public int EnemyTargetMask
        {
            get
            {
                return m_enemyTarMask;
            }
            internal set
            {
                m_enemyTarMask = value;
            }
        }

        /// <summary>
        /// Read from the TeamTargetCount attribute with fallback 0; EnemyTargetCount below mirrors
        /// it from the attribute of the same name.
        /// </summary>
        [SerializeField]
        int m_teamTarCount = 0;//友方目标数
        /// <summary>
        /// 友方目标数
        /// </summary>
        public int TeamTargetCount
        {
            get
            {
                return m_teamTarCount;
            }
            internal set
            {
                m_teamTarCount = value;
            }
        }

        [SerializeField]
        int m_enemyTarCount = 0;//敌方目标数
        /// <summary>
        /// 敌方目标数
        /// </summary>
        public int EnemyTargetCount
        {
            get
            {
                return m_enemyTarCount;
            }
            internal set
            {
                m_enemyTarCount = value;
            }
        }
        
        /// <summary>
        /// Stored exactly as read from EffectDelay, with no division, unlike LoopInterval and
        /// ConsistTime, which LoadFromXML divides by 1000.
        /// </summary>
        [SerializeField]
        int m_delTime = 0;//效果发生延时
        /// <summary>
        /// 效果发生延时 单位ms
        /// </summary>
        public int DelayTime
        {
            get
            {
                return m_delTime;
            }
            internal set
            {
                m_delTime = value;
            }
        }
        
         /// <summary>
         /// 即时效果类型
         /// 该值非空且非“无”时，该效果为
         /// 即时效果，否则为Buff
         /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EInstEffectType m_instType = SkillEffectDataDefine.EInstEffectType.EIET_NONE;
        //即时效果类型
        /// <summary>
        /// 即时效果类型
        /// </summary>
        public SkillEffectDataDefine.EInstEffectType InstantType
        {
            // LoadFromXML casts the parsed int straight to the enum, as it does for every enum
            // field here, so a number with no matching member is stored as-is rather than
            // rejected.
            get
            {
                return m_instType;
            }
            internal set
            {
                m_instType = value;
            }
        }

        /// <summary>
        /// int为Buff种类
        /// -1至-99为debuff
        /// 1至99为负增益guff
        /// 大于100为正增益buff
        /// </summary>
        [SerializeField]
        List<int> m_buffDispleType = new List<int>();
        /// <summary>
        /// Buff驱散类型
        /// -1至-99为debuff
        /// 1至99为负增益buff
        /// 大于100为正增益buff
        /// </summary>
        public List<int> BuffDispelTypeList { get { return m_buffDispleType; } }

        /// <summary>
        /// Read from the BuffType attribute with fallback 0 and cast directly to EBuffEffectType.
        /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EBuffEffectType m_buffType = SkillEffectDataDefine.EBuffEffectType.EBET_NONE;
        //Buff效果类型
        /// <summary>
        /// Buff效果类型
        /// </summary>
        public SkillEffectDataDefine.EBuffEffectType BuffType
        {
            get
            {
                return m_buffType;
            }
            internal set
            {
                m_buffType = value;
            }
        }

        /// <summary>
        /// Allocated with ten slots. LoadFromXML fills slot i from attribute Value(i+1), so Value1
        /// lands in index 0 and Value10 in index 9. GetParam, SetParam and ParamCount all use the
        /// current Length.
        /// </summary>
        [HideInInspector]//隐藏以避免警示
        [SerializeField]
        internal int[] m_arrParams = new int[10];//效果参数
        /// <summary>
        /// 获取效果参数
        /// </summary>
        /// <param name="index">0~9，0对应Value1</param>
        /// <returns></returns>
        public int GetParam(int index)
        {
            // An index at or past the array length returns 0 instead of throwing: GetParam(10) on
            // the ten-slot array gives 0, the same result as a parameter that is set to 0.
            if (index >= m_arrParams.Length)
            {
                return 0;
            }

            return m_arrParams[index];
        }
        
        /// <summary>
        /// Read from BuffTriggerCheck with fallback 0; BuffTriggerMode below is cast from the
        /// attribute of the same name.
        /// </summary>
        [SerializeField]
        int m_buffTriggerCheck = 0; //Buff触发事件检查
        /// <summary>
        /// Buff触发事件检查
        /// </summary>
        public int BuffTriggerCheck
        {
            get
            {
                return m_buffTriggerCheck;
            }
            internal set
            {
                m_buffTriggerCheck = value;
            }
        }

        [SerializeField]
        SkillEffectDataDefine.EBuffTriggerMode m_buffTriggerMode = SkillEffectDataDefine.EBuffTriggerMode.EBTC_NONE;
        /// <summary>
        /// Buff触发模式
        /// </summary>
        public SkillEffectDataDefine.EBuffTriggerMode BuffTriggerMode
        {
            get
            {
                return m_buffTriggerMode;
            }
            internal set
            {
                m_buffTriggerMode = value;
            }
        }
        /// <summary>
        /// Buff种类
        /// </summary>
        public SkillEffectDataDefine.EBuffType BuffDisType
        {
            // Classifies the buff by the first entry of BuffDispelTypeList only: 101 to 9998 gives
            // EBEF_ADD and 10 to 99 gives ENEF_SUB. Everything else gives EBEF_NONE, including an
            // empty list, exactly 100, single digits, negatives and 9999 or more. For example
            // [150, 20] gives EBEF_ADD because 20 is never looked at, and [100] gives EBEF_NONE.
            get
            {
                if (BuffDispelTypeList.Count <= 0)
                {
                    return SkillEffectDataDefine.EBuffType.EBEF_NONE;
                }
                else if (BuffDispelTypeList[0] > 100 && BuffDispelTypeList[0] < 9999)
                {
                    return SkillEffectDataDefine.EBuffType.EBEF_ADD;
                }
                else if (BuffDispelTypeList[0] < 100 && BuffDispelTypeList[0] > 9)
                {
                    return SkillEffectDataDefine.EBuffType.ENEF_SUB;
                }
                else
                {
                    return SkillEffectDataDefine.EBuffType.EBEF_NONE;
                }
            }
        }


        /// <summary>
        /// Read from the MaxCount attribute with fallback 0.
        /// </summary>
        [SerializeField]
        int m_MaxCount = 0;//最大触发次数
        /// <summary>
        /// 最大触发次数
        /// </summary>
        public int MaxCounter
        {
            get
            {
                return m_MaxCount;
            }
            internal set
            {
                m_MaxCount = value;
            }
        }

        /// <summary>
        /// LoadFromXML always writes this from LoopTime divided by 1000, so LoopTime 500 becomes
        /// 0.5. The initializer 1 therefore survives only in instances that are never loaded from
        /// XML.
        /// </summary>
        [SerializeField]
        float m_loop = 1f;//执行周期
        /// <summary>
        /// 执行周期 单位s
        /// </summary>
        public float LoopInterval
        {
            get
            {
                return m_loop;
            }
            internal set
            {
                m_loop = value;
            }
        }

        /// <summary>
        /// Written by LoadFromXML from the Time attribute divided by 1000, so Time 2500 becomes
        /// 2.5. As with LoopInterval, the initializer 1 matters only for records that are never
        /// loaded.
        /// </summary>
        [SerializeField]
        float m_fLifeTime = 1f;//持续时间
        /// <summary>
        /// 持续时间 单位s
        /// </summary>
        public float ConsistTime
        {
            get
            {
                return m_fLifeTime;
            }
            internal set
            {
                m_fLifeTime = value;
            }
        }
        /// <summary>
        /// Plain public field beside ConsistTime; LoadFromXML does not write it.
        /// </summary>
        public float RealConsistTime = 0f;//真正的持续时间
        
        /// <summary>
        /// Cast from the TimeType attribute with fallback 0.
        /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EBuffTimerType m_timeType = SkillEffectDataDefine.EBuffTimerType.EBTM_NORMAL;
        //时间类型
        /// <summary>
        /// 时间类型
        /// </summary>
        public SkillEffectDataDefine.EBuffTimerType TimeType
        {
            get
            {
                return m_timeType;
            }
            internal set
            {
                m_timeType = value;
            }
        }

        /// <summary>
        /// Starts at 1, and LoadFromXML reads BuffAddLimit with fallback 1. Writes through the
        /// property go through the clamp below.
        /// </summary>
        [SerializeField]
        int m_maxOverly = 1;//叠加上限次数
        /// <summary>
        /// 叠加上限次数
        /// </summary>
        public int MaxOverly
        {
            get
            {
                return m_maxOverly;
            }
            internal set
            {
                // Clamps to a minimum of 1, so a BuffAddLimit of 0 or -3 is stored as 1, while 5
                // passes through unchanged.
                m_maxOverly = Math.Max(value, 1);
            }
        }

        /// <summary>
        /// Cast from the VamNumType attribute with fallback 0.
        /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EEffectVamNumType m_VamNumType = SkillEffectDataDefine.EEffectVamNumType.Effect_VamNumType_Single;
        /// <summary>
        /// 吸血数字类型
        /// </summary>
        public SkillEffectDataDefine.EEffectVamNumType VamNumType
        {
            get
            {
                return m_VamNumType;
            }
            internal set
            {
                m_VamNumType = value;
            }
        }

        /// <summary>
        /// Cast from the CheckType attribute; CheckTypeDiffer below comes from the
        /// CheckTypeDifferent attribute. Both start as EBBT_INDEPEND until loaded.
        /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EBuffBlendType m_checkType = SkillEffectDataDefine.EBuffBlendType.EBBT_INDEPEND;
        /// <summary>
        /// 重叠处理方式
        /// </summary>
        public SkillEffectDataDefine.EBuffBlendType CheckType
        {
            get
            {
                return m_checkType;
            }
            internal set
            {
                m_checkType = value;
            }
        }

        [SerializeField]
        SkillEffectDataDefine.EBuffBlendType m_checktypediffer = SkillEffectDataDefine.EBuffBlendType.EBBT_INDEPEND;
        /// <summary>
        /// 重叠处理方式1
        /// </summary>
        public SkillEffectDataDefine.EBuffBlendType CheckTypeDiffer
        {
            get
            {
                return m_checktypediffer;
            }
            internal set
            {
                m_checktypediffer = value;
            }
        }

        /// <summary>
        /// Read from the InterruptFlags attribute with fallback 0.
        /// </summary>
        [SerializeField]
        int m_interrupt = 0;//打断类型
        /// <summary>
        /// 打断类型
        /// </summary>
        public int InterruptFlag
        {
            get
            {
                return m_interrupt;
            }
            internal set
            {
                m_interrupt = value;
            }
        }

        /// <summary>
        /// Read from BuffIcon with string.Empty as fallback.
        /// </summary>
        [SerializeField]
        string m_icon = string.Empty;
        /// <summary>
        /// Buff Icon
        /// </summary>
        public string Icon
        {
            get
            {
                return m_icon;
            }
            internal set
            {
                m_icon = value;
            }
        }

        /// <summary>
        /// LoadFromXML sets this by comparing BuffIconDisplay to 1 with fallback 1, so only the
        /// value 1 gives true; 0, 2 or -1 all give false.
        /// </summary>
        [SerializeField]
        bool m_bShowIcon = false;//是否显示IconBuff
        /// <summary>
        /// 是否显示Icon
        /// </summary>
        public bool ShowIcon
        {
            get
            {
                return m_bShowIcon;
            }
            internal set
            {
                m_bShowIcon = value;
            }
        }

        /// <summary>
        /// Filled from TargetBuffFX; the live list is returned, and SetBuffEffects overwrites its
        /// slots in place.
        /// </summary>
        [SerializeField]
        List<int> m_listBuffEffects = new List<int>();
        //Buff特效索引
        /// <summary>
        /// Buff特效索引
        /// </summary>
        public List<int> BuffEffects
        {
            get
            {
                return m_listBuffEffects;
            }
        }

        /// <summary>
        /// LoadFromXML reads CameraShakeValue as an int and divides by 100, so 150 becomes 1.5 and
        /// 5 becomes 0.05.
        /// </summary>
        [SerializeField]
        float m_caeraShake = 0f;//镜头晃动值
        /// <summary>
        /// 镜头晃动值
        /// </summary>
        public float CameraShake
        {
            get
            {
                return m_caeraShake;
            }
            internal set
            {
                m_caeraShake = value;
            }
        }

        /// <summary>
        /// Read from ExposeTime with fallback 0, with no scaling.
        /// </summary>
        [SerializeField]
        int m_exposetime = 0;//保持隐身时间(斩杀时间)
        /// <summary>
        /// 保持隐身时间(斩杀时间)
        /// </summary>
        public int ExposeTime
        {
            get
            {
                return m_exposetime;
            }
            internal set
            {
                m_exposetime = value;
            }
        }


        #region DISPEL
        /// <summary>
        /// Internal so that ModifyCanDispel can write it, because the property has no setter.
        /// LoadFromXML sets it true only when IsDispel equals 1, with fallback 1.
        /// </summary>
        [SerializeField]
        internal bool m_bCanDispel = false;
        /// <summary>
        /// 是否可驱散
        /// </summary>
        public bool CanDispel
        {
            get
            {
                return m_bCanDispel;
            }
        }

        //结束移除任意选择的增益效果(不可驱散)
        [HideInInspector]//隐藏以避免警示
        [SerializeField]
        internal List<int> m_lisDispelTypes = new List<int>();
        #endregion
        /// <summary>
        /// Set true by LoadFromXML only when CanMiss parses to 1, with fallback 1; any other number
        /// gives false.
        /// </summary>
        [SerializeField]
        bool m_bCanMiss = false;
        /// <summary>
        /// 是否可闪避
        /// </summary>
        public bool CanMiss
        {
            get
            {
                return m_bCanMiss;
            }
            internal set
            {
                m_bCanMiss = value;
            }
        }


        /// <summary>
        /// Has no initializer, so until LoadFromXML casts the ExtraCondition attribute it holds the
        /// enum's zero value.
        /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EEffectExtraCondition m_eExtraCondition;
        /// <summary>
        /// 额外触发条件
        /// </summary>
        public SkillEffectDataDefine.EEffectExtraCondition ExtraCondition
        {
            get { return m_eExtraCondition; }
            internal set { m_eExtraCondition = value; }
        }

        /// <summary>
        /// Filled from BuffEndEffectAdd and counted by EndEffectCount. The setter replaces the
        /// whole list object, whereas SetEndEffects only overwrites existing slots.
        /// </summary>
        [SerializeField]
        List<int> m_lisEndEffects = new List<int>();
        /// <summary>
        /// Buff自然结束特效索引
        /// </summary>
        public List<int> ListEndEffects
        {
            get
            {
                return m_lisEndEffects;
            }
            internal set
            {
                m_lisEndEffects = value;
            }
        }

        /// <summary>
        /// Filled from ImmuneID. In the shown code it is read by CanImmuneBuff, ImmuneCount,
        /// GetImmune and SetImmuneTypes, and no public property returns the list itself.
        /// </summary>
        [HideInInspector]//隐藏以避免警示
        [SerializeField]
        internal List<int> m_lisImmuneTypes = new List<int>();

        #region INVISIBLE

        /// <summary>
        /// Defaults to 255, which has the low eight bits set. LoadFromXML reads
        /// RaiserVisibleInterruptMask with the same fallback.
        /// </summary>
        [SerializeField]
        int m_visibleMask = 255;
        /// <summary>
        /// 释放者隐身类型掩码
        /// </summary>
        public int RaiserVisibleInterruptMask
        {
            get
            {
                return m_visibleMask;
            }
            internal set
            {
                m_visibleMask = value;
            }
        }

        /// <summary>
        /// Defaults to 255; LoadFromXML reads InvokeVisible with the same 255 fallback.
        /// </summary>
        [SerializeField]
        int m_InvokeVisibleMask = 255;
        /// <summary>
        /// 驱散的隐身类型掩码
        /// </summary>
        public int InvokeVisibleMask
        {
            get
            {
                return m_InvokeVisibleMask;
            }
            internal set
            {
                m_InvokeVisibleMask = value;
            }
        }
        #endregion


        #region 技能熟练度
        /// <summary>
        /// 伤害类型
        /// 1：单体伤害
        /// 2：群体伤害
        /// </summary>
        [SerializeField]
        int m_eDamageType;
        /// <summary>
        /// 伤害类型
        /// 1：单体伤害
        /// 2：群体伤害
        /// </summary>
        public int DamageType
        {
            // LoadFromXML uses fallback 1 for DamageType, while an unloaded record keeps the
            // field's default 0.
            get { return m_eDamageType; }
            internal set { m_eDamageType = value; }
        }

        /// <summary>
        /// 是否可暴击
        /// 读表参数:IsCanCritical
        /// </summary>
        [SerializeField]
        bool m_eIsCanCritical = false;
        /// <summary>
        /// 是否可暴击
        /// </summary>
        public bool IsCanCritical
        {
            // True only when IsCanCritical parses to exactly 1, and the fallback is 0, so a record
            // without that attribute is not critical-capable.
            get { return m_eIsCanCritical; }
            internal set { m_eIsCanCritical = value; }
        }

        /// <summary>
        /// 额外暴击率(该参数的关系为加法)
        /// 读表参数:ExtraCriticalRate
        /// </summary>
        [SerializeField]
        int m_eExtraCriticalRate;
        /// <summary>
        /// 额外暴击率(该参数的关系为加法)
        /// </summary>
        public int ExtraCriticalRate
        {
            // LoadFromXML reads ExtraCriticalRate with fallback -1, whereas an unloaded record
            // holds 0.
            get { return m_eExtraCriticalRate; }
			internal set { m_eExtraCriticalRate = value; }
        }

        /// <summary>
        /// 额外暴击伤害值(该参数的关系为加法)
        /// 读表参数:ExtraCriticalDamege
        /// </summary>
        [SerializeField]
        int m_eExtraCriticalDamege = 0;
        /// <summary>
        /// 额外暴击伤害值(该参数的关系为加法)
        /// </summary>
        public int ExtraCriticalDamege
        {
            // Read from ExtraCriticalDamege with fallback 0.
            get { return m_eExtraCriticalDamege; }
            internal set { m_eExtraCriticalDamege = value; }
        }
        #endregion


        #region 吸血
        /// <summary>
        /// 吸血属性加成
        /// </summary>
        [SerializeField]
        SkillEffectDataDefine.EEffectVampireType m_VampireType;
        /// <summary>
        /// 吸血属性加成
        /// </summary>
        public SkillEffectDataDefine.EEffectVampireType VampireType
        {
            // Cast from the VampireType attribute with fallback 0; the field has no initializer,
            // so it holds the enum's zero value before loading.
            get { return m_VampireType; }
            internal set { m_VampireType = value; }
        }
        #endregion



        /// <summary>
        /// Leaves every field at its initializer, so ID is 0. Being protected, it is reachable only
        /// from this class or subclasses.
        /// </summary>
        protected SkillEffectData()
        {

        }
                
        /// <summary>
        /// The constructor is where the ID is fixed; LoadFromXML reads everything else but does not
        /// change it.
        /// </summary>
        public SkillEffectData(int id)
        {
            ID = id;
        }

        
        //checkimmune
        public bool CanImmuneBuff(List<int> iBuffType)
        {
            // Returns true as soon as any immune type equals any entry of iBuffType, checking
            // every pair. Immune [3, 7] against [5, 7] gives true, against [5, 6] gives false, and
            // an empty list on either side gives false. A null argument returns false before the
            // loops run.
            if (null == iBuffType)
            {
                return false;
            }
            //只能免疫一种情况
            for (int i = 0; i < m_lisImmuneTypes.Count; ++i)
            {
                for (int j = 0; j < iBuffType.Count; ++j)
                {
                    if (m_lisImmuneTypes[i] == iBuffType[j])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 从XML节点读取相关信息
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool LoadFromXML(XmlNode node)
        {
            // Only the presence of the ID attribute is checked here; without it the method returns
            // false before writing any field. Otherwise every attribute below is read in turn and
            // scalar fields are overwritten, while the list fields are only appended to, never
            // cleared.
            if (node.Attributes["ID"] == null)
            {
                return false;
            }
            
            //被击特效
            string atkFX = (string)XMLDataHelper.Parse(node, "TargetFX", string.Empty);
         
            // Empty entries are skipped before int.Parse, so an empty or missing TargetFX yields
            // an empty list.
            string[] tempAtkFX = atkFX.Split('|');
            // i is declared once here and reset to 0 in each later loop header.
            int i = 0;
            for (; i < tempAtkFX.Length; i++)
            {
                // int.Parse throws FormatException for a non-empty, non-numeric piece such as "a",
                // and that exception leaves LoadFromXML; only empty pieces are skipped.
                if (!string.IsNullOrEmpty(tempAtkFX[i]))
                    m_listAttackedEffects.Add(int.Parse(tempAtkFX[i]));
            }
            // Assigned to the field because the OtherEffect property has no setter.
            m_OtherEffect = (int)XMLDataHelper.Parse(node, "OtherEffect", 0);
            //暴击被击特效
            atkFX = (string)XMLDataHelper.Parse(node, "TargetCriticalFX", string.Empty);
            // Same handling as TargetFX: a missing TargetCriticalFX yields an empty list.
            tempAtkFX = atkFX.Split('|');
            for (i = 0; i < tempAtkFX.Length; i++)
            {
                if (!string.IsNullOrEmpty(tempAtkFX[i]))
                    m_listAttackedCritEffects.Add(int.Parse(tempAtkFX[i]));
            }
            
            //受击音效
            AttackedSound = (int)XMLDataHelper.Parse(node, "TargetSound", 0);

            //允许释放的友方目标掩码
            TeamTargetMask = (int)XMLDataHelper.Parse(node, "TeamEffectTarget", 0);

            //允许释放的敌方目标掩码
            EnemyTargetMask = (int)XMLDataHelper.Parse(node, "EnemyEffectTarget", 0);

            //友方目标数
            TeamTargetCount = (int)XMLDataHelper.Parse(node, "TeamTargetCount", 0);

            //敌方目标数
            EnemyTargetCount = (int)XMLDataHelper.Parse(node, "EnemyTargetCount", 0);
            
            //效果发生延时
            DelayTime = (int)XMLDataHelper.Parse(node, "EffectDelay", 0);

            //即时效果类型
            InstantType = (SkillEffectDataDefine.EInstEffectType)(int)XMLDataHelper.Parse(node, "InstantType", 0);

            //Buff效果类型
            BuffType = (SkillEffectDataDefine.EBuffEffectType)(int)XMLDataHelper.Parse(node, "BuffType", 0);

            //额外触发条件
            ExtraCondition = (SkillEffectDataDefine.EEffectExtraCondition)(int)XMLDataHelper.Parse(node, "ExtraCondition", 0);

            //Buff特效
            atkFX = (string)XMLDataHelper.Parse(node, "TargetBuffFX", string.Empty);
            // Same handling as TargetFX: a missing TargetBuffFX yields an empty list.
            tempAtkFX = atkFX.Split('|');
            for (i = 0; i < tempAtkFX.Length; i++)
            {
                if (!string.IsNullOrEmpty(tempAtkFX[i]))
                    m_listBuffEffects.Add(int.Parse(tempAtkFX[i]));
            }

            //驱散类型
            string dispelTypes = (string)XMLDataHelper.Parse(node, "BuffDispelType", string.Empty);
            // Unlike the FX lists, non-numeric entries are also swallowed by the catch, so a
            // missing BuffDispelType gives an empty list.
            string[] temp = dispelTypes.Split('|');
            for (i = 0; i < temp.Length; ++i)
            {
                try
                {
                    // Convert.ToInt32 throws for an empty, non-numeric or out-of-range piece and
                    // the catch drops it, so "12|x|150" gives [12, 150].
                    m_buffDispleType.Add(Convert.ToInt32(temp[i]));
                }
                catch (Exception) { }
            }

            //10个参数
            string name = "Value";
            string value;
            // Builds each attribute name from the index plus one: i = 0 reads Value1 and i = 9
            // reads Value10, each with fallback 0.
            for (i = 0; i < m_arrParams.Length; ++i)
            {
                value = string.Format("{0}{1}", name, i + 1);
                m_arrParams[i] = (int)XMLDataHelper.Parse(node, value, 0);  
            }
            
            //Buff触发事件检查
            BuffTriggerCheck = (int)XMLDataHelper.Parse(node, "BuffTriggerCheck", 0);

            //Buff触发模式
            BuffTriggerMode = (SkillEffectDataDefine.EBuffTriggerMode)(int)XMLDataHelper.Parse(node, "BuffTriggerMode", 0);

            //最大触发次数
            MaxCounter = (int)XMLDataHelper.Parse(node, "MaxCount", 0);

            //执行周期
            LoopInterval = (float)XMLDataHelper.Parse(node, "LoopTime", 0.0f) / 1000.0f;

            //持续时间
            ConsistTime = (float)XMLDataHelper.Parse(node, "Time", 0.0f) / 1000.0f;

            //时间类型
            TimeType = (SkillEffectDataDefine.EBuffTimerType)(int)XMLDataHelper.Parse(node, "TimeType", 0);

            //叠加上限次数
            MaxOverly = (int)XMLDataHelper.Parse(node, "BuffAddLimit", 1);

            //Buff结束标记和特效
            string endeffectflags = (string)XMLDataHelper.Parse(node, "BuffEndEffectAdd", string.Empty);
            // Uses the same try/catch parsing as BuffDispelType, so blank or non-numeric pieces
            // are skipped and an empty string yields an empty list.
            temp = endeffectflags.Split('|');
            for (i = 0; i < temp.Length; ++i)
            {
                try
                {
                    m_lisEndEffects.Add(Convert.ToInt32(temp[i]));
                }
                catch (Exception) { }
            }

            //是否可驱散
            m_bCanDispel = ((int)XMLDataHelper.Parse(node, "IsDispel", 1)) == 1;

            //重叠处理方式
            CheckType = (SkillEffectDataDefine.EBuffBlendType)(int)XMLDataHelper.Parse(node, "CheckType", 0);

            //重叠处理方式1
            CheckTypeDiffer = (SkillEffectDataDefine.EBuffBlendType)(int)XMLDataHelper.Parse(node, "CheckTypeDifferent", 0);

            //打断类型
            InterruptFlag = (int)XMLDataHelper.Parse(node, "InterruptFlags", 0);

            //BuffIcon
            Icon = (string)XMLDataHelper.Parse(node, "BuffIcon", string.Empty);

            //是否显示Icon
            ShowIcon = ((int)XMLDataHelper.Parse(node, "BuffIconDisplay", 1)) == 1;

            //镜头晃动值
            CameraShake = (int)XMLDataHelper.Parse(node, "CameraShakeValue", 0) / 100.0f;

            /////隐身掩码
            //驱散的隐身类型掩码
            InvokeVisibleMask = (int)XMLDataHelper.Parse(node, "InvokeVisible", 255);

            //释放者隐身类型掩码
            RaiserVisibleInterruptMask = (int)XMLDataHelper.Parse(node, "RaiserVisibleInterruptMask", 255);
            //保持隐身时间(斩杀时间)
            ExposeTime = (int)XMLDataHelper.Parse(node, "ExposeTime", 0);

            //驱散类型目标
            //ClearImmune
            string dispeltype = (string)XMLDataHelper.Parse(node, "ClearID", string.Empty);
            // ClearID fills m_lisDispelTypes, which backs DispelCount, Disples, GetDispel and
            // SetDispelTypes; bad pieces are dropped by the catch below.
            temp = dispeltype.Split('|');
            for (i = 0; i < temp.Length; ++i)
            {
                try
                {
                    m_lisDispelTypes.Add(Convert.ToInt32(temp[i]));
                }
                catch (Exception) { }
            }

            //Immune
            dispeltype = (string)XMLDataHelper.Parse(node, "ImmuneID", string.Empty);
            // ImmuneID fills m_lisImmuneTypes, the list CanImmuneBuff compares against; parsing
            // follows the same skip-on-exception rule.
            temp = dispeltype.Split('|');
            for (i = 0; i < temp.Length; ++i)
            {
                try
                {
                    m_lisImmuneTypes.Add(Convert.ToInt32(temp[i]));
                }
                catch (Exception) { }
            }


            //可闪避
            CanMiss = ((int)XMLDataHelper.Parse(node, "CanMiss", 1) == 1) ? true : false;


            //伤害类型
            DamageType = (int)XMLDataHelper.Parse(node, "DamageType", 1);

            //可暴击
            IsCanCritical = ((int)XMLDataHelper.Parse(node, "IsCanCritical", 0) == 1) ? true : false;

            //额外暴击率(该参数的关系为加法)
            ExtraCriticalRate = (int)XMLDataHelper.Parse(node, "ExtraCriticalRate", -1);

            //额外暴击伤害值(该参数的关系为加法)
            ExtraCriticalDamege = (int)XMLDataHelper.Parse(node, "ExtraCriticalDamege", 0);

            //吸血属性加成
            VampireType = (SkillEffectDataDefine.EEffectVampireType)(int)XMLDataHelper.Parse(node, "VampireType", 0);

            //吸血数字类型
            VamNumType = (SkillEffectDataDefine.EEffectVamNumType)(int)XMLDataHelper.Parse(node, "VamNumType", 0);

            // true means the ID attribute existed and no FX entry threw; it does not mean every
            // other attribute was present.
            return true;
        }

        
        /// <summary>
        /// 驱散类型数量
        /// </summary>
        public int DispelCount
        {
            // Counts the entries kept from ClearID, which bounds the index checks in GetDispel and
            // SetDispelTypes.
            get
            {
                return m_lisDispelTypes.Count;
            }
        }

        /// <summary>
        /// 结束特效标记数量
        /// </summary>
        public int EndEffectCount
        {
            // Counts the entries kept from BuffEndEffectAdd, which bounds GetEndEffect and
            // SetEndEffects.
            get
            {
                return m_lisEndEffects.Count;
            }
        }

        /// <summary>
        /// 驱散类型队列
        /// </summary>
        public IList<int> Disples
        {
            // Returns a read-only wrapper over the live list. Later changes through SetDispelTypes
            // show through it, but callers cannot add or replace entries with it.
            get
            {
                return m_lisDispelTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// 效果参数数量
        /// </summary>
        public int ParamCount
        {
            // Reports the array's length, ten as allocated, which is also the bound GetParam and
            // SetParam check against.
            get
            {
                return m_arrParams.Length;
            }
        }

        /// <summary>
        /// 免疫队列中元素数量
        /// </summary>
        public int ImmuneCount
        {
            // Counts the entries kept from ImmuneID, which bounds GetImmune and SetImmuneTypes.
            get
            {
                return m_lisImmuneTypes.Count;
            }
        }
    }

    /// <summary>
    /// Unity asset holding the effect records in one serialized list. Reading goes through GetData
    /// and CopyToMap, and in the shown code changes to the list are made by
    /// SkillEffectDataObjectModifier, which reaches the internal field directly.
    /// </summary>
    public class SkillEffectDataObject : ScriptableObject
    {

        /// <summary>
        /// Internal so the modifier can add, sort, remove and clear it; records added through
        /// AddData keep it in ascending ID order with no repeated IDs.
        /// </summary>
        [HideInInspector]//隐藏以避免警示
        [SerializeField]
        internal List<SkillEffectData> m_listDatas = new List<SkillEffectData>();


        /// <summary>
        /// Linear search through _FindData; returns null when no record has that ID.
        /// </summary>
        public SkillEffectData GetData(int ID)
        {
            return _FindData(ID);
        }

        /// <summary>
        /// Returns a new modifier on each call. The modifier holds no fields, so its methods take
        /// the target asset as an argument.
        /// </summary>
        public SkillEffectDataObjectModifier GetSkillEffectDataModifier()
        {
            SkillEffectDataObjectModifier modofier = new SkillEffectDataObjectModifier();
            if (m_listDatas.Count > 0)
            {
                
                for (int i = 0; i < m_listDatas.Count; ++i)
                {
                    modofier.AddData(this, m_listDatas[i]);
                }
            }
            return modofier;
        }

        /// <summary>
        /// Adds each record keyed by its ID but keeps any key already in the map, so existing
        /// entries win and a null map is ignored. A map {5: a} with list [5: b, 6: c] ends as {5:
        /// a, 6: c}. Records are added by reference.
        /// </summary>
        public void CopyToMap(IDictionary<int, SkillEffectData> mapData)
        {
            if (null == mapData)
            {
                return;
            }
            foreach (SkillEffectData data in m_listDatas)
            {
                if (!mapData.ContainsKey(data.ID))
                {
                    mapData.Add(data.ID, data);
                }
            }
        }

        /// <summary>
        /// Forwards to CopyToMap, so it follows the same keep-existing-key rule.
        /// </summary>
        public void AddToMap(IDictionary<int, SkillEffectData> mapData)
        {
            CopyToMap(mapData);
        }

        /// <summary>
        /// List.Find walks from the start and returns the first record whose ID matches, or null
        /// when none does.
        /// </summary>
        internal SkillEffectData _FindData(int ID)
        {
            return m_listDatas.Find(delegate(SkillEffectData data)
            {
                return (data.ID == ID);
            });
        }

        public SkillEffectDataObject()
        { 

        }

    }//class SkillEffectDataObject

    /// <summary>
    /// Holds no state of its own. Each method takes the asset or record to change as an argument
    /// and works on the internal members that SkillEffectDataObject and SkillEffectData do not
    /// expose for writing.
    /// </summary>
    public class SkillEffectDataObjectModifier
    {
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="target"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool AddData(
			SkillEffectDataObject target, 
			SkillEffectData data)
        {
            // Rejects a null target, a null record, or an ID that is already stored, returning
            // false without changing the list.
            if (null == target)
            {
                return false;
            }

            if (data == null)
            {
                return false;
            }

            if (target._FindData(data.ID) != null)
            {
                return false;
            }
            // Appends first and then re-sorts, so adding 7 to [3, 9] ends as [3, 7, 9].
            target.m_listDatas.Add(data);
            // Sorting the whole list by ID after each append keeps ascending order. Duplicates are
            // refused above, so no two entries compare equal.
            target.m_listDatas.Sort(delegate(SkillEffectData d1, SkillEffectData d2)
                {
                    return d1.ID.CompareTo(d2.ID);
                });
            return true;
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="target"></param>
        /// <param name="ID"></param>
        public void RemoveData(
			SkillEffectDataObject target,
			int ID)
        {
            // Looks up the record by ID and removes that object; an unknown ID leaves the list
            // unchanged.
            SkillEffectData data = target._FindData(ID);

            if (data != null)
            {
                target.m_listDatas.Remove(data);
            }
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool ModifyData(SkillEffectData data, string varName, object value)
        {
            // Stays false unless a property named exactly varName (case-sensitive) accepts the
            // value.
            bool success = false;
            // Scans the public properties of the record's runtime type, so varName must be a
            // property name such as "Icon", not a field name such as "m_icon".
            foreach (System.Reflection.PropertyInfo propertyInfo
                in data.GetType().GetProperties())
            {
                if (propertyInfo.Name == varName)
                {
                    try
                    {
                        // The value goes through the property's setter, so setter rules apply. A
                        // property with no setter, such as CanDispel or BuffEffects, or a value
                        // the setter cannot accept makes SetValue throw, and the catch turns that
                        // into false.
                        propertyInfo.SetValue(data, value, null);
                        success = true;
                    }
                    catch (Exception)
                    {
                        success = false;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// 修改是否可驱散
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bCan"></param>
        /// <returns></returns>
        public bool ModifyCanDispel(SkillEffectData data, bool bCan)
        {
            if (null == data)
            {
                return false;
            }
            // Writes the internal field directly because the CanDispel property has no setter.
            data.m_bCanDispel = bCan;
            return true;
        }

        /// <summary>
        /// 设置效果参数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetParam(SkillEffectData data, int index, int value)
        {
            // An index at or past the array length is ignored without error, and the ten-slot
            // array is not grown.
            if (data != null &&
                index < data.m_arrParams.Length)
            {
                data.m_arrParams[index] = value;
            }
        }

        /// <summary>
        /// 获取驱散类型
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        public int GetDispel(SkillEffectData data, int index)
        {
            // Returns 0 both for an index at or past DispelCount and for a stored 0, so the result
            // alone cannot tell the two apart.
            if (data != null &&
                index < data.DispelCount)
            {
                return data.m_lisDispelTypes[index];
            }

            return 0;
        }

        /// <summary>
        /// 设置驱散类型
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetDispelTypes(
			SkillEffectData data, int index, int value)
        {
            // Only overwrites an existing slot. With two ClearID entries, index 2 does nothing, so
            // the list length stays as LoadFromXML left it.
            if (data != null &&
                index < data.DispelCount)
            {
                data.m_lisDispelTypes[index] = value;
            }
        }

        /// <summary>
        /// 获取结束特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public int GetEndEffect(SkillEffectData data, int index)
        {
            // Like GetDispel, returns 0 for an index at or past EndEffectCount.
            if (data != null &&
                index < data.EndEffectCount)
            {
                return data.ListEndEffects[index];
            }

            return 0;
        }

        /// <summary>
        /// 设置结束特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetEndEffects(
			SkillEffectData data, int index, int value)
        {
            // Overwrites an existing end-effect slot only; it never appends to the list.
            if (data != null &&
                index < data.EndEffectCount)
            {
                data.ListEndEffects[index] = value;
            }
        }

        /// <summary>
        /// 设置Buff特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetBuffEffects(
			SkillEffectData data, int index, int value)
        {
            // Writes through the live list returned by BuffEffects, so the record's stored list
            // changes; out-of-range indices are ignored.
            if (data != null &&
                index < data.BuffEffects.Count)
            {
                data.BuffEffects[index] = value;
            }
        }

        /// <summary>
        /// 设置暴击特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetCritEffects(
			SkillEffectData data, int index, int value)
        {
            // Same bounded in-place write as SetBuffEffects, applied to the critical hit-effect
            // list.
            if (data != null &&
                index < data.AttackedCritEffects.Count)
            {
                data.AttackedCritEffects[index] = value;
            }
        }

        /// <summary>
        /// 设置受击特效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetAttackEffects(
			SkillEffectData data, int index, int value)
        {
            // Same bounded in-place write, applied to the regular hit-effect list filled from
            // TargetFX.
            if (data != null &&
                index < data.AttackedEffects.Count)
            {
                data.AttackedEffects[index] = value;
            }
        }

        /// <summary>
        /// 获取免疫类型
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        public int GetImmune(SkillEffectData data, int index)
        {
            // Returns 0 for an index at or past ImmuneCount, which is indistinguishable from a
            // stored 0.
            if (data != null &&
                index < data.ImmuneCount)
            {
                return data.m_lisImmuneTypes[index];
            }

            return 0;
        }

        /// <summary>
        /// 设置免疫类型
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetImmuneTypes(
			SkillEffectData data, int index, int value)
        {
            // Changing an entry here directly changes what CanImmuneBuff matches, because both use
            // m_lisImmuneTypes.
            if (data != null &&
                index < data.ImmuneCount)
            {
                data.m_lisImmuneTypes[index] = value;
            }
        }

        

        /// <summary>
        /// 检查可驱散
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool CanDispel(SkillEffectData data)
        {
            // A null record gives false; otherwise the result equals data.CanDispel.
            return (null == data ? false : data.m_bCanDispel);
        }

        /// <summary>
        /// 清空全部数据
        /// </summary>
        /// <param name="target"></param>
        public void RemoveAllData(SkillEffectDataObject target)
        {
            // Clears the list in place; a null target is ignored.
            if (target != null)
            {
                target.m_listDatas.Clear();
            }
        }

        /// <summary>
        /// 获取全部数据
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public IList<SkillEffectData> GetAllData(SkillEffectDataObject target)
        {
            // A null target gives null rather than an empty list.
            if (target == null)
            {
                return null;
            }

            // Returns a read-only view of the live list, so later adds and removes through the
            // modifier show up in it.
            return target.m_listDatas.AsReadOnly();
        }

    }
}
