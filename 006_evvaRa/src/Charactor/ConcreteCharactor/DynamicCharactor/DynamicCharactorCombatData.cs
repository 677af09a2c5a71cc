/*
 * Loads a hero's per-level combat stats from XML configuration and keeps them in a per-hero table
 * indexed by level. DynamicCharactorCombatData is filled from either an XmlNode or an XmlReader
 * using the same key names, with 0 passed as every key's default. CopyFrom duplicates every field,
 * and GetValueByMappingType exposes part of them by EACTORDATA key. DynamicCharactorLevelData
 * appends one record per accepted level in load order, accepting a level only when its number
 * exceeds how many records are already stored. GetLevelData reads records back by 1-based level
 * number.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo.Helper;


namespace evvaRa.Charactor.ConcreteCharactor.DynamicCharactor
{
    /// <summary>
    /// A flat record of one level's combat numbers for one hero. All fields are public and mutable,
    /// and GetLevelData hands out the stored instance itself, so a caller that edits a returned
    /// record edits the table entry unless it copies the record first with the copy constructor or
    /// CopyFrom.
    /// </summary>
    public class DynamicCharactorCombatData
    {
        public int HeroID;     //玩家ID
        public int Level;      //当前等级
        public int EXP;        //累计经验
        /// <summary>
        /// Held as a ratio: the XML stores a percentage that the loaders divide by 100, so 150
        /// becomes 1.5f and a missing key gives 0f.
        /// </summary>
        public float Scale;    //放大比

        public int ReviveTime; //复活时间
        public int DeadScore;  //死亡获得积分
        public int DeadMoney;  //死亡获得钱
        public int DeadExp;    //死亡对应经验
        public int DeadEnergy;

        public int AttackXP;   //普攻获得XP
        public int AttackedXP; //被攻击获得XP
        public int DropMoney;  //掉落的钱
        public int SkillPoint; //技能点
        //基础生命
        public int HPLimit;    //生命上限
        public int HPRegen;    //生命补充
        //基础魔法
        public int MPLimit;    //魔法上限
        public int MPRegen;    //魔法补充
        //诸神之力
        public int XPLimit;    //诸神值上限
        public int XPRegen;    //诸神值恢复
        public int ExpRegen;   //经验恢复
        public int AD;         //物理伤害
        public int AP;         //法术伤害
        public int Armor;      //物理防御
        public int SpellBlock; //法术防御
        public int AtkSpeed;   //攻击速度
        public int MoveSpeed;  //移动速度
        public int HealthStealth;//生命偷取
        public int SpellVamp;    //攻击技力回复
        public int ColdDown;     //技能CD缩减
        public int Toughness;    //坚韧
        public int CriPro;   //普攻暴击率
        public int CriDmg;   //普攻暴击伤害
        public int ArmorPen;     //物理穿透
        public int APCri;    //法术暴击
        public int APCriDmg; //法术暴击伤害
        public int ArmorPenRat;  //物理穿透百分比
        public int MagicPen; //技术穿透
        public int MagicPenRat;  //法术穿透百分比
        public int MoneyGain;    //战场获金
        public int DeathTimeRat; //死亡时间百分比
        public int TotalDmgAdd;  //全伤害加法
        public int TotalDmgRate; //全伤害乘法
        public int DropID; //掉落宝箱
        public int DropPercent;    //掉落概率
        public int CruelShake; //暴击抖动
        public DynamicCharactorCombatData(){}
        /// <summary>
        /// Delegates to CopyFrom, so a field added to the class reaches copies only once CopyFrom
        /// assigns it. A null argument throws NullReferenceException when CopyFrom reads it.
        /// </summary>
        public DynamicCharactorCombatData(DynamicCharactorCombatData data)
        {
            CopyFrom(data);
        }
        /// <summary>
        /// Reads every field from node through XMLDataHelper.Parse with 0 as the default and casts
        /// it to int. Most keys match the field name. The exceptions are APCriDmg and APCri, which
        /// read SkillCriDmg and SkillCriPro, and DropID and DropPercent, which read HeroBox and
        /// HeroBoxPercent. The XmlReader constructor below repeats this mapping line for line, so a
        /// key renamed or added in one must be changed in both.
        /// </summary>
        public DynamicCharactorCombatData(XmlNode node)
        {
            HeroID = (int)XMLDataHelper.Parse(node, "HeroID", 0);
            Level = (int)XMLDataHelper.Parse(node, "Level", 0);
            EXP = (int)XMLDataHelper.Parse(node, "EXP", 0);
            // The int cast happens before the division, so the percentage is taken as an integer.
            // The 100f divisor keeps the division in floating point: 150 gives 1.5f, where integer
            // division would give 1.
            Scale = (int)XMLDataHelper.Parse(node, "Scale", 0) / 100f;
            ReviveTime = (int)XMLDataHelper.Parse(node, "ReviveTime", 0);
            DeadScore = (int)XMLDataHelper.Parse(node, "DeadScore", 0);
            DeadMoney = (int)XMLDataHelper.Parse(node, "DeadMoney", 0);
            DeadExp = (int)XMLDataHelper.Parse(node, "DeadExp", 0);
            DeadEnergy = (int)XMLDataHelper.Parse(node, "DeadEnergy", 0);
            AttackXP = (int)XMLDataHelper.Parse(node, "AttackXP", 0);
            AttackedXP = (int)XMLDataHelper.Parse(node, "AttackedXP", 0);
            DropMoney = (int)XMLDataHelper.Parse(node, "DropMoney", 0);
            SkillPoint = (int)XMLDataHelper.Parse(node, "SkillPoint", 0);

            HPLimit = (int)XMLDataHelper.Parse(node, "HPLimit", 0);
            HPRegen = (int)XMLDataHelper.Parse(node, "HPRegen", 0);
            
            MPLimit = (int)XMLDataHelper.Parse(node, "MPLimit", 0);
            MPRegen = (int)XMLDataHelper.Parse(node, "MPRegen", 0);
            
            XPLimit = (int)XMLDataHelper.Parse(node, "XPLimit", 0);
            XPRegen = (int)XMLDataHelper.Parse(node, "XPRegen", 0);
            ExpRegen = (int)XMLDataHelper.Parse(node, "ExpRegen", 0);

            AD = (int)XMLDataHelper.Parse(node, "AD", 0);
            AP = (int)XMLDataHelper.Parse(node, "AP", 0);
            Armor = (int)XMLDataHelper.Parse(node, "Armor", 0);
            SpellBlock = (int)XMLDataHelper.Parse(node, "SpellBlock", 0);
            AtkSpeed = (int)XMLDataHelper.Parse(node, "AtkSpeed", 0);
            MoveSpeed = (int)XMLDataHelper.Parse(node, "MoveSpeed", 0);
            
            HealthStealth = (int)XMLDataHelper.Parse(node, "HealthStealth", 0);
            SpellVamp = (int)XMLDataHelper.Parse(node, "SpellVamp", 0);
            ColdDown = (int)XMLDataHelper.Parse(node, "ColdDown", 0);
            Toughness = (int)XMLDataHelper.Parse(node, "Toughness", 0);
            CriPro = (int)XMLDataHelper.Parse(node, "CriPro", 0);
            CriDmg = (int)XMLDataHelper.Parse(node, "CriDmg", 0);
            // The XML keys use a Skill prefix while the fields use AP. The same pairing appears in
            // the XmlReader constructor.
            APCriDmg = (int)XMLDataHelper.Parse(node, "SkillCriDmg", 0);
            APCri = (int)XMLDataHelper.Parse(node, "SkillCriPro", 0);
            
            ArmorPen = (int)XMLDataHelper.Parse(node, "ArmorPen", 0);
            ArmorPenRat = (int)XMLDataHelper.Parse(node, "ArmorPenRat", 0);
            MagicPen = (int)XMLDataHelper.Parse(node, "MagicPen", 0);
            MagicPenRat = (int)XMLDataHelper.Parse(node, "MagicPenRat", 0);
           
            MoneyGain = (int)XMLDataHelper.Parse(node, "MoneyGain", 0);
            DeathTimeRat = (int)XMLDataHelper.Parse(node, "DeathTimeRat", 0);
            TotalDmgAdd = (int)XMLDataHelper.Parse(node, "TotalDmgAdd", 0);
            TotalDmgRate = (int)XMLDataHelper.Parse(node, "TotalDmgRate", 0);

            CruelShake = (int)XMLDataHelper.Parse(node, "CruelShake", 0);
            // The drop fields read the HeroBox keys, not keys named after the fields.
            DropID = (int)XMLDataHelper.Parse(node, "HeroBox", 0);
            DropPercent = (int)XMLDataHelper.Parse(node, "HeroBoxPercent", 0);
        }

        

        /// <summary>
        /// Uses the same key list and defaults as the XmlNode constructor, read through the
        /// XmlReader overload of XMLDataHelper.Parse. AddLevelData(XmlReader) calls it right after
        /// reading the Level attribute, without moving the reader in between.
        /// </summary>
        public DynamicCharactorCombatData(XmlReader xmlr)
        {
            HeroID = (int)XMLDataHelper.Parse(xmlr, "HeroID", 0);
            Level = (int)XMLDataHelper.Parse(xmlr, "Level", 0);
            EXP = (int)XMLDataHelper.Parse(xmlr, "EXP", 0);
            Scale = (int)XMLDataHelper.Parse(xmlr, "Scale", 0) / 100f;
            ReviveTime = (int)XMLDataHelper.Parse(xmlr, "ReviveTime", 0);
            DeadScore = (int)XMLDataHelper.Parse(xmlr, "DeadScore", 0);
            DeadMoney = (int)XMLDataHelper.Parse(xmlr, "DeadMoney", 0);
            DeadExp = (int)XMLDataHelper.Parse(xmlr, "DeadExp", 0);
            DeadEnergy = (int)XMLDataHelper.Parse(xmlr, "DeadEnergy", 0);
            AttackXP = (int)XMLDataHelper.Parse(xmlr, "AttackXP", 0);
            AttackedXP = (int)XMLDataHelper.Parse(xmlr, "AttackedXP", 0);
            DropMoney = (int)XMLDataHelper.Parse(xmlr, "DropMoney", 0);
            SkillPoint = (int)XMLDataHelper.Parse(xmlr, "SkillPoint", 0);

            HPLimit = (int)XMLDataHelper.Parse(xmlr, "HPLimit", 0);
            HPRegen = (int)XMLDataHelper.Parse(xmlr, "HPRegen", 0);

            MPLimit = (int)XMLDataHelper.Parse(xmlr, "MPLimit", 0);
            MPRegen = (int)XMLDataHelper.Parse(xmlr, "MPRegen", 0);

            XPLimit = (int)XMLDataHelper.Parse(xmlr, "XPLimit", 0);
            XPRegen = (int)XMLDataHelper.Parse(xmlr, "XPRegen", 0);
            ExpRegen = (int)XMLDataHelper.Parse(xmlr, "ExpRegen", 0);

            AD = (int)XMLDataHelper.Parse(xmlr, "AD", 0);
            AP = (int)XMLDataHelper.Parse(xmlr, "AP", 0);
            Armor = (int)XMLDataHelper.Parse(xmlr, "Armor", 0);
            SpellBlock = (int)XMLDataHelper.Parse(xmlr, "SpellBlock", 0);
            AtkSpeed = (int)XMLDataHelper.Parse(xmlr, "AtkSpeed", 0);
            MoveSpeed = (int)XMLDataHelper.Parse(xmlr, "MoveSpeed", 0);

            HealthStealth = (int)XMLDataHelper.Parse(xmlr, "HealthStealth", 0);
            SpellVamp = (int)XMLDataHelper.Parse(xmlr, "SpellVamp", 0);
            ColdDown = (int)XMLDataHelper.Parse(xmlr, "ColdDown", 0);
            Toughness = (int)XMLDataHelper.Parse(xmlr, "Toughness", 0);
            CriPro = (int)XMLDataHelper.Parse(xmlr, "CriPro", 0);
            CriDmg = (int)XMLDataHelper.Parse(xmlr, "CriDmg", 0);
            APCriDmg = (int)XMLDataHelper.Parse(xmlr, "SkillCriDmg", 0);
            APCri = (int)XMLDataHelper.Parse(xmlr, "SkillCriPro", 0);

            ArmorPen = (int)XMLDataHelper.Parse(xmlr, "ArmorPen", 0);
            ArmorPenRat = (int)XMLDataHelper.Parse(xmlr, "ArmorPenRat", 0);
            MagicPen = (int)XMLDataHelper.Parse(xmlr, "MagicPen", 0);
            MagicPenRat = (int)XMLDataHelper.Parse(xmlr, "MagicPenRat", 0);

            MoneyGain = (int)XMLDataHelper.Parse(xmlr, "MoneyGain", 0);
            DeathTimeRat = (int)XMLDataHelper.Parse(xmlr, "DeathTimeRat", 0);
            TotalDmgAdd = (int)XMLDataHelper.Parse(xmlr, "TotalDmgAdd", 0);
            TotalDmgRate = (int)XMLDataHelper.Parse(xmlr, "TotalDmgRate", 0);

            CruelShake = (int)XMLDataHelper.Parse(xmlr, "CruelShake", 0);
            DropID = (int)XMLDataHelper.Parse(xmlr, "HeroBox", 0);
            DropPercent = (int)XMLDataHelper.Parse(xmlr, "HeroBoxPercent", 0);
        }
        /// <summary>
        /// Overwrites every field of this instance with the values from data. Every field is an int
        /// or a float, so afterwards the two objects share nothing, and later changes to either one
        /// do not reach the other.
        /// </summary>
        public void CopyFrom(DynamicCharactorCombatData data)
        {
            this.HeroID = data.HeroID;
            this.Level = data.Level;
            this.EXP = data.EXP;
            this.Scale = data.Scale;
            this.ReviveTime = data.ReviveTime;
            this.DeadScore = data.DeadScore;
            this.DeadMoney = data.DeadMoney;
            this.DeadExp = data.DeadExp;
            this.DeadEnergy = data.DeadEnergy;
            this.AttackXP = data.AttackXP;
            this.AttackedXP = data.AttackedXP;
            this.DropMoney = data.DropMoney;
            this.SkillPoint = data.SkillPoint;

            this.HPLimit = data.HPLimit;
            this.HPRegen = data.HPRegen;

            this.MPLimit = data.MPLimit;
            this.MPRegen = data.MPRegen;

            this.XPLimit = data.XPLimit;
            this.XPRegen = data.XPRegen;
            this.ExpRegen = data.ExpRegen;
            this.AD = data.AD;
            this.AP = data.AP;
            this.Armor = data.Armor;
            this.SpellBlock = data.SpellBlock;
            this.AtkSpeed = data.AtkSpeed;
            this.MoveSpeed = data.MoveSpeed;

            this.HealthStealth = data.HealthStealth;
            this.SpellVamp = data.SpellVamp;
            this.ColdDown = data.ColdDown;
            this.Toughness = data.Toughness;
            this.CriPro = data.CriPro;
            this.CriDmg = data.CriDmg;
            this.APCri = data.APCri;
            this.APCriDmg = data.APCriDmg;
            this.ArmorPen = data.ArmorPen;
            this.ArmorPenRat = data.ArmorPenRat;
            this.MagicPen = data.MagicPen;
            this.MagicPenRat = data.MagicPenRat;
            
            this.MoneyGain = data.MoneyGain;
            this.DeathTimeRat = data.DeathTimeRat;
            this.TotalDmgAdd = data.TotalDmgAdd;
            this.TotalDmgRate = data.TotalDmgRate;
            this.CruelShake = data.CruelShake;
            this.DropID = data.DropID;
            this.DropPercent = data.DropPercent;
        }
        /// <summary>
        /// Looks up one stat by EACTORDATA key through a chain of comparisons checked from top to
        /// bottom. Each of the 28 branches returns true with one field's value; any other key
        /// returns false with value 0. Level, EXP, Scale, the Dead and drop fields, SkillPoint,
        /// ExpRegen and CruelShake have no branch, so they are reachable only through the public
        /// fields.
        /// </summary>
        public bool GetValueByMappingType(CharactorDataDefine.EACTORDATA type, out int value)
        {
            if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_AD)
            {
                value = this.AD;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_AP)
            {
                value = this.AP;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR)
            {
                value = this.Armor;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR_PEN)
            {
                value = this.ArmorPen;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY)
            {
                // The battle-money key returns MoneyGain, not DropMoney or DeadMoney.
                value = this.MoneyGain;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_DEATH_TIME)
            {
                // The death-time key returns the ratio field DeathTimeRat, not ReviveTime.
                value = this.DeathTimeRat;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR_PEN_RAT)
            {
                value = ArmorPenRat;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_ATK_SPEED)
            {
                value = AtkSpeed;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_MOVE_SPEED)
            {
                value = MoveSpeed;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_DMG)
            {
                value = CriDmg;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_PRO)
            {
                value = CriPro;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_AP)
            {
                value = APCri;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_APDMG)
            {
                value = APCriDmg;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT)
            {
                value = HPLimit;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_BASIC_HP_REGEN_ADD)
            {
                // HPRegen and MPRegen are found under the HERO_BASIC_..._REGEN_ADD keys and
                // XPRegen under HERO_XP_TIME_GROW_ADD, not under HERO_CURR_ names.
                value = HPRegen;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_MAGIC_PEN)
            {
                value = MagicPen;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_MAGIC_PEN_RAT)
            {
                value = MagicPenRat;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT)
            {
                value = MPLimit;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_BASIC_MP_REGEN_ADD)
            {
                value = MPRegen;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK)
            {
                value = SpellBlock;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_VAMP)
            {
                value = SpellVamp;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_TOTLE_DAMAGE_ADD)
            {
                value = TotalDmgAdd;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_TOTLE_DAMAGE_RAT)
            {
                value = TotalDmgRate;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_TOUGHNESS)   
            {
                value = Toughness;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT)
            {
                value = XPLimit;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_XP_TIME_GROW_ADD)
            {
                value = XPRegen;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_HEALTH_STEALTH)
            {
                value = HealthStealth;
                return true;
            }
            else if(type == CharactorDataDefine.EACTORDATA.HERO_CURR_CD)
            {
                value = ColdDown;
                return true;
            }

            // This is the result for every key not matched above. Callers must check the return
            // value, since a value of 0 alone cannot tell an unmapped key from a stat that is 0.
            value = 0;
            return false;
        }
    }

    /// <summary>
    /// Per-hero table of DynamicCharactorCombatData ordered by accepted level. When levels are
    /// loaded without gaps, the record for level n sits at list index n - 1.
    /// </summary>
    public class DynamicCharactorLevelData
    {
        /// <summary>
        /// Private, so it can only be called from inside this class; outside code has to supply a
        /// hero id.
        /// </summary>
        DynamicCharactorLevelData()
        {
            HeroID = 0;
        }
        public DynamicCharactorLevelData(int heroID)
        {
            this.HeroID = heroID;
        }
        /// <summary>
        /// The number of stored records. It equals the highest loaded level only when the levels
        /// ran 1, 2, 3 and so on with no gaps.
        /// </summary>
        public int MaxLevel
        {
            get
            {
                return m_listCombatData.Count;
            }
        }
        public int HeroID{get; private set;}
        /// <summary>
        /// Appends one level from an XML node that carries a Level attribute. It returns false when
        /// the attribute is missing or the level is not above the current count. Convert.ToInt32
        /// throws FormatException on non-numeric text and OverflowException on a number outside the
        /// int range. Example: with 2 records stored, Level 2 is rejected and Level 3 is appended
        /// at index 2.
        /// </summary>
        public bool AddLevelData(XmlNode node)
        {
            if (node.Attributes["Level"] == null)
            {
                return false;
            }
            int iLevel = Convert.ToInt32(node.Attributes["Level"].Value);
            // Rejects a level not above the current count, so a repeated or out-of-order earlier
            // level does not replace or duplicate an entry. A level above the count is still
            // appended at the end, so a gap shifts later levels down by one slot.
            if (iLevel <= m_listCombatData.Count)
            {
                return false;
            }
            DynamicCharactorCombatData data = new DynamicCharactorCombatData(node);
            m_listCombatData.Add(data);
            return true;
        }

        /// <summary>
        /// XmlReader counterpart with the same acceptance rule. The indexer reads the Level
        /// attribute of the element the reader is positioned on.
        /// </summary>
        public bool AddLevelData(System.Xml.XmlReader xmlr)
        {
            if (xmlr["Level"] == null)
            {
                return false;
            }
            int iLevel = Convert.ToInt32(xmlr["Level"]);
            if (iLevel <= m_listCombatData.Count)
            {
                return false;
            }
            DynamicCharactorCombatData data = new DynamicCharactorCombatData(xmlr);
            m_listCombatData.Add(data);
            return true;
        }
        /// <summary>
        /// Returns the stored record for a 1-based level, or null for any level below 1 or above
        /// the count. Example: with 3 records, level 1 gives index 0, level 3 gives index 2, and
        /// levels 0 and 4 give null.
        /// </summary>
        public DynamicCharactorCombatData GetLevelData(int iLevel)
        {
            if (iLevel > m_listCombatData.Count)
            {
                return null;
            }
            if (iLevel < 1)
            {
                return null;
            }
            return m_listCombatData[iLevel - 1];
        }
        /// <summary>
        /// Filled only by AddLevelData, in the order levels are accepted; nothing in this class
        /// removes entries.
        /// </summary>
        private List<DynamicCharactorCombatData> m_listCombatData = new List<DynamicCharactorCombatData>();
    }

}
