/*
 * Holds a dynamic character's configuration: its role classification, skill IDs, display and fog
 * values, and a list of extended stat entries keyed by EACTORDATA. DataHelper.InitFromXML fills an
 * instance after the base CharactorDataHelper pass. It then gets type and node-name pairs from the
 * DynamicCharactorDataPraser singleton and stores one ProperitesData for each type not already
 * present. The attack, dead and positive skill IDs each have an override slot that the Modify
 * methods set and ResetExtraSkillData clears. While an override is above 0, the getters return it
 * instead of the configured ID.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace evvaRa.Charactor.ConcreteCharactor.DynamicCharactor
{
    /// <summary>
    /// One extended stat: an EACTORDATA key and its integer value. Value is public, and
    /// ModifyProperites changes it in place.
    /// </summary>
    [Serializable]
    public class ProperitesData
    {
        public CharactorDataDefine.EACTORDATA Type;
        public int Value;

        public ProperitesData(CharactorDataDefine.EACTORDATA iType, int iValue)
        {
            this.Type = iType;
            this.Value = iValue;
        }
    }

    /// <summary>
    /// Unity's serializer writes the fields marked SerializeField, including m_listData. The
    /// private fields without that attribute, which are the sub role type and the three override
    /// skill IDs, are not written by Unity's serializer.
    /// </summary>
    [Serializable]
    public class DynamicCharactorData : CharactorData
    {
        /// <summary>
        /// The dynamic data keys the battle panels read (CharactorDataDefine.EACTORDATA numbers).
        /// </summary>
        public enum DataMemberType
        {
            eHealth = CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
            eMaxHealth = CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
            ePhysicalAttack = CharactorDataDefine.EACTORDATA.HERO_CURR_AD,
            eSpellAttack = CharactorDataDefine.EACTORDATA.HERO_CURR_AP,
            ePhysicalDefence = CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR,
            eSpellDefence = CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK,
            eMoney = CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY,
        }

        //角色基础属性
        [SerializeField]
        private CharactorDataDefine.EACTORROLETYPE m_eRoleType = CharactorDataDefine.EACTORROLETYPE.EROLE_HERO;

        //角色基础属性
        private CharactorDataDefine.EACTORACTIONTYPE m_eSubRoleType = CharactorDataDefine.EACTORACTIONTYPE.EROLEACTION_ACQTYPE;

        [SerializeField]
        private CharactorDataDefine.EACTORCONSUMTYPE m_eConsumeType;

        [SerializeField]
        private CharactorDataDefine.EATKDMGTYPE m_eDamageType;

        //角色基础属性
        [SerializeField]
        private int m_iAttackSkillID;

        //角色基础属性
        [SerializeField]
        private float m_fMoveAnimRate;
        
        //角色基础属性
        [SerializeField]
        private int m_iDeadSkillID;

        [SerializeField]
        private CharactorDataDefine.KeyType m_eRoleKeyType;

        [SerializeField]
        private CharactorDataDefine.SecondKeyType m_eRoleSecondKey;

        [SerializeField]
        private int m_iRoleStarLevel;

        //为了特殊需求，有另外的角色展示类型
        [SerializeField]
        private CharactorDataDefine.EACTORROLETYPE m_eShowRoleType = CharactorDataDefine.EACTORROLETYPE.EROLE_HERO;

        [SerializeField]
        private int m_iFogRange;

        [SerializeField]
        private int m_iXPCell;

        //角色基础属性
        [SerializeField]
        private int m_iPositiveSkill = 0;

        //用于替代 更改技能使用
        private int m_iExtraPositiveSkill = -1;
        /// <summary>
        /// -1 means no override. The getters treat any value that is not above 0 as unset.
        /// </summary>
        private int m_iExtraAttackSkillID = -1;
        private int m_iExtraDeadSkillID = -1;

        //扩展属性 - 冷静期，暴击几率等等
        [SerializeField]
        [HideInInspector]
        protected List<ProperitesData> m_listData = new List<ProperitesData>();

        //无参构造用于反序列化
        protected DynamicCharactorData() { }
        /// <summary>
        /// Passes iRoleID to the CharactorData constructor. The fields declared here keep their
        /// initializers until DataHelper.InitFromXML or the setters run.
        /// </summary>
        public DynamicCharactorData(int iRoleID) : base(iRoleID) { }

        #region 基础参数
        public CharactorDataDefine.EACTORROLETYPE RoleType
        {
            get { return this.m_eRoleType; }
            set { this.m_eRoleType = value; }
        }

        public CharactorDataDefine.EACTORACTIONTYPE SubRoleType
        {
            get { return this.m_eSubRoleType; }
            set { this.m_eSubRoleType = value; }
        }

        public CharactorDataDefine.EACTORROLETYPE ShowRoleType 
        {
            get { return this.m_eShowRoleType; }
            set { this.m_eShowRoleType = value; }
        }

        public CharactorDataDefine.EACTORCONSUMTYPE ConsumeType
        {
            get { return this.m_eConsumeType; }
            set { this.m_eConsumeType = value; }
        }

        public CharactorDataDefine.EATKDMGTYPE DamageType
        {
            get { return this.m_eDamageType; }
            set { this.m_eDamageType = value; }
        }

        /// <summary>
        /// The setter writes the configured ID, not the override. While ModifyPositiveSkill's value
        /// is in place, a newly set ID is stored but not returned until ResetExtraSkillData clears
        /// the override. AttackSkillID and DeadSkillID follow the same rule.
        /// </summary>
        public int PositiveSkill
        {
            get
            {
                if (m_iExtraPositiveSkill > 0) return m_iExtraPositiveSkill;
                else return m_iPositiveSkill;
            }
            set { this.m_iPositiveSkill = value; }
        }

        public int AttackSkillID
        {
            get
            {
                if (m_iExtraAttackSkillID > 0) return m_iExtraAttackSkillID;
                else return m_iAttackSkillID;
            }
            set { this.m_iAttackSkillID = value; }
        }
        
        public float MoveAnimRate
        {
            get { return this.m_fMoveAnimRate; }
            set { this.m_fMoveAnimRate = value; }
        }

        public int DeadSkillID { 
            get {
                if (m_iExtraDeadSkillID > 0) return m_iExtraDeadSkillID;
                else return m_iDeadSkillID;
            } 
            set { this.m_iDeadSkillID = value; } 
        }

        public CharactorDataDefine.KeyType RoleKeyType { 
            get { return this.m_eRoleKeyType;}
            set { this.m_eRoleKeyType = value;}
        }

        public CharactorDataDefine.SecondKeyType RoleSecondKey
        {
            get { return this.m_eRoleSecondKey; }
            set { this.m_eRoleSecondKey = value; }
        }

        public int RoleStarLevel
        {
            get { return this.m_iRoleStarLevel; }
            set { this.m_iRoleStarLevel = value; }
        }
        public int FogRange
        {
            get { return this.m_iFogRange; }
            set { this.m_iFogRange = value; }
        }

        public int XPCell
        {
            get { return this.m_iXPCell; }
            set { this.m_iXPCell = value; }
        }

#endregion

        /// <summary>
        /// 获取角色某个属性值
        /// </summary>
        /// <param name="type">属性类型</param>
        /// <param name="dataValue">属性值</param>
        /// <returns></returns>
        public bool GetData(CharactorDataDefine.EACTORDATA type, out int dataValue)
        {
            // dataValue stays 0 when the key is absent, so only the return value tells a missing
            // entry from a stored 0.
            dataValue = 0;
            ProperitesData Data = _FindData(type);
            if (Data == null)
                return false;
            dataValue = Data.Value;
            return true;
        }

        //扩展属性  用于 诸神之魂的构造
        public bool AddProperties(CharactorDataDefine.EACTORDATA Type, int Value)
        {
            // Keeps at most one entry per type through this path. A second add for an existing
            // type returns false and keeps the first value, so changes to an existing value have
            // to go through ModifyProperites.
            if (_FindData(Type) != null)
                return false;
            m_listData.Add(new ProperitesData(Type, Value));
            return true;
        }

        public bool ModifyProperites(CharactorDataDefine.EACTORDATA type, int value)
        {
            // Only changes an existing entry. A type that was never added returns false and
            // nothing is created.
            ProperitesData data = _FindData(type);
            if (data == null)
                return false;
            data.Value = value;
            return true;
        }

        public bool RemoveProperites(CharactorDataDefine.EACTORDATA type)
        {
            ProperitesData data = _FindData(type);
            if (data == null)
                return false;
            m_listData.Remove(data);
            return true;
        }

        public IList<ProperitesData> ProperitesList
        {
            get
            {
                // A read-only wrapper over the live list, so entries added or removed later show
                // through it. The ProperitesData objects it holds can still have their Value
                // changed.
                return m_listData.AsReadOnly();
            }
        }

        public void ModifyAttackSkill(int skillid)
        {
            // An id of 0 or below is ignored and leaves any earlier override in place, so
            // ResetExtraSkillData is the only way here to clear one. ModifyDeadSkill and
            // ModifyPositiveSkill behave the same way.
            if (skillid > 0)
            {
                m_iExtraAttackSkillID = skillid;
            }
        }

        public void ModifyDeadSkill(int skillid)
        {
            if (skillid > 0)
            {
                m_iExtraDeadSkillID = skillid;
            }
        }

        public void ModifyPositiveSkill(int skillid)
        {
            if (skillid > 0)
            {
                m_iExtraPositiveSkill = skillid;
            }
        }

        public void ModifyHeroskill(List<int> skillllist)
        {
            // Passes each id together with its list index to AddModifyExtraData, in list order; an
            // empty list does nothing.
            for (int i = 0; i < skillllist.Count; i++)
            {
                AddModifyExtraData(skillllist[i], i);
            }
        }

        //重置掉之前添加的protobuf中的技能数据
        public void ResetExtraSkillData()
        {
            // Setting -1 makes the getters fall back to the configured IDs.
            m_iExtraAttackSkillID = -1;
            m_iExtraDeadSkillID = -1;
            m_iExtraPositiveSkill = -1;

            ClearModifyExtraData();
        }

        //根据type 查找属性值
        protected ProperitesData _FindData(CharactorDataDefine.EACTORDATA eType)
        {
            // Linear scan that returns the first entry with the given type, or null when none
            // matches.
            ProperitesData propData = null;
            for (int i = 0; i < m_listData.Count; ++i)
            {
                if (m_listData[i].Type == eType)
                {
                    propData = m_listData[i];
                    break;
                }
            }
            return propData;
        }
    }

    /// <summary>
    /// Static loader that fills a DynamicCharactorData from a configuration XmlNode.
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// 从XML配置文件中初始化数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="node"></param>
        /// <returns>当执行成功时返回true，否则返回false</returns>
        public static bool InitFromXML(DynamicCharactorData data, XmlNode node)
        {
            // Returns false without touching data when either argument is null. Otherwise it runs
            // the base CharactorDataHelper pass first, then sets the fields below, and returns
            // true.
            if (node == null || data == null)
                return false;

            CharactorDataHelper.InitFromXML(data, node);

            // Class, ShowClass and ConsumeType default to 1, CommonAttack defaults to 10000, and
            // the other keys default to 0.
            data.RoleType = (CharactorDataDefine.EACTORROLETYPE)cybeZo.Helper.XMLDataHelper.Parse(node, "Class", 1);
            data.SubRoleType = (CharactorDataDefine.EACTORACTIONTYPE)cybeZo.Helper.XMLDataHelper.Parse(node, "SubClass", 0);
            data.ConsumeType = (CharactorDataDefine.EACTORCONSUMTYPE)cybeZo.Helper.XMLDataHelper.Parse(node, "ConsumeType", 1);
            // MoveMotionRate is stored as a percentage; 120 becomes 1.2f. A missing value gives 1.0.
            data.MoveAnimRate = (float)cybeZo.Helper.XMLDataHelper.Parse(node, "MoveMotionRate", 100f) / 100f;
            data.DamageType = (CharactorDataDefine.EATKDMGTYPE)cybeZo.Helper.XMLDataHelper.Parse(node, "AttackDmgClass", 0);

            // These setters write the configured IDs, so an override set through the Modify
            // methods still wins in the getters after a reload.
            data.AttackSkillID = (int)cybeZo.Helper.XMLDataHelper.Parse(node, "CommonAttack", 10000);
            data.PositiveSkill = (int)cybeZo.Helper.XMLDataHelper.Parse(node, "PositiveSkill", 0);

            data.DeadSkillID = (int)cybeZo.Helper.XMLDataHelper.Parse(node, "DeadSkillID", 0);
            data.ShowRoleType = (CharactorDataDefine.EACTORROLETYPE)cybeZo.Helper.XMLDataHelper.Parse(node, "ShowClass", 1);

            data.RoleKeyType = (CharactorDataDefine.KeyType)cybeZo.Helper.XMLDataHelper.Parse(node, "Key", 0);
            data.RoleSecondKey = (CharactorDataDefine.SecondKeyType)cybeZo.Helper.XMLDataHelper.Parse(node, "SecondKey", 0);
            data.RoleStarLevel = (int)cybeZo.Helper.XMLDataHelper.Parse(node, "StarLevel", 0);
            data.FogRange = (int)cybeZo.Helper.XMLDataHelper.Parse(node, "FogRange", 0);
            data.XPCell = (int)cybeZo.Helper.XMLDataHelper.Parse(node, "XPCell", 0);

            // Runs last. Because AddProperties skips types already present, calling InitFromXML
            // again on the same object leaves existing extended values unchanged and only adds new
            // types.
            _InitProperites(data, node);
            
            return true;
        }

        private static void _InitProperites(DynamicCharactorData data, XmlNode node)
        {
            // For each type and node-name pair the singleton passes to the callback, the value is
            // read from node with default 0 and added. If a type arrives more than once,
            // AddProperties drops the later ones, so the first value wins.
            cybeZo.TSingleton<DynamicCharactorDataPraser>.GetInstance().ImplClientTypeFun(
                (CharactorDataDefine.EACTORDATA type,string nodeName) =>
            {
                int defaultValue = 0;
                int value = (int)cybeZo.Helper.XMLDataHelper.Parse(node, nodeName, defaultValue);
                data.AddProperties(type, value);   
            });
        }
    }
}
