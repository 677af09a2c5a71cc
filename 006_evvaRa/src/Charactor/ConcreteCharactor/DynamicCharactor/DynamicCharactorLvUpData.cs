/*
 * Holds one hero's per-level stat row read from an XML node. The XmlNode constructor calls Init,
 * which fills each public field from an attribute through XMLDataHelper.Parse with a default
 * argument of 0 and casts the result to int. Init can be called again on an existing instance to
 * overwrite the fields from another node. GetValueByMappingType then exposes a subset of these
 * fields by character data type, and its bool result reports whether the type is mapped. Scale is
 * the only field turned into a fraction; the rest keep the integer as read.
 */
using System.Xml;
using cybeZo.Helper;

namespace evvaRa.Charactor.ConcreteCharactor.DynamicCharactor
{
    public class DynamicCharactorLvUpData
    {
        public int HeroID;
        public int Level;
        public int EXP;

        /// <summary>
        /// Stored as the read integer divided by 100, so an attribute of 150 becomes 1.5f.
        /// </summary>
        public float Scale;

        /// <summary>
        /// The int fields from here on hold attribute values exactly as read, with no scaling.
        /// </summary>
        public int ReviveTime;
        public int DeadScore;
        public int DeadMoney;
        public int DeadExp;
        public int DeadEnergy;

        public int AttackXP;
        public int AttackedXP;
        public int DropMoney;
        public int SkillPoint;

        public int HPLimit;
        public int HPRegen;

        public int MPLimit;
        public int MPRegen;

        public int XPLimit;
        public int XPRegen;
        public int ExpRegen;

        public int AD;
        public int AP;

        public int Armor;
        public int SpellBlock;

        public int AtkSpeed;
        public int MoveSpeed;

        public int HealthStealth;
        public int SpellVamp;

        public int ColdDown;
        public int Toughness;

        public int CriPro;
        public int CriDmg;
        /// <summary>
        /// APCri and APCriDmg are filled from the SkillCriPro and SkillCriDmg attributes, not from
        /// attributes named after the fields.
        /// </summary>
        public int APCri;
        public int APCriDmg;
        public int ArmorPen;
        public int ArmorPenRat;
        public int MagicPen;
        public int MagicPenRat;

        public int MoneyGain;

        public int DeathTimeRat;

        public int TotalDmgAdd;
        public int TotalDmgRate;

        /// <summary>
        /// DropID and DropPercent are filled from the HeroBox and HeroBoxPercent attributes.
        /// </summary>
        public int DropID;
        public int DropPercent;

        public int CruelShake;

        /// <summary>
        /// Filled from the MaxLevel attribute.
        /// </summary>
        public int iMaxLevel;

		/// <summary>
		/// Private parameterless constructor, so outside code can create instances only from an
		/// XmlNode.
		/// </summary>
		private DynamicCharactorLvUpData(){}

        /// <summary>
        /// All parsing is delegated to Init, and the node is passed straight through.
        /// </summary>
        public DynamicCharactorLvUpData(XmlNode node)
        {
            Init(node);
        }

        public void Init(XmlNode node)
        {
            // Each attribute name matches its field, except the skill crit, drop and max level
            // fields noted above. The 0 is the default argument passed to Parse.
            HeroID = (int) XMLDataHelper.Parse(node, "HeroID", 0);
            Level = (int) XMLDataHelper.Parse(node, "Level", 0);
            EXP = (int) XMLDataHelper.Parse(node, "EXP", 0);

            // The int cast applies to Parse's result before the arithmetic. For example, 150 times
            // 1.0f becomes a float, and dividing by 100 gives 1.5f. Without the 1.0f factor,
            // integer division would truncate 150/100 to 1.
            Scale = (int) XMLDataHelper.Parse(node, "Scale", 0)*1.0f/100;

            ReviveTime = (int) XMLDataHelper.Parse(node, "ReviveTime", 0);
            DeadScore = (int) XMLDataHelper.Parse(node, "DeadScore", 0);
            DeadMoney = (int) XMLDataHelper.Parse(node, "DeadMoney", 0);
            DeadExp = (int) XMLDataHelper.Parse(node, "DeadExp", 0);
            DeadEnergy = (int) XMLDataHelper.Parse(node, "DeadEnergy", 0);

            AttackXP = (int) XMLDataHelper.Parse(node, "AttackXP", 0);
            AttackedXP = (int) XMLDataHelper.Parse(node, "AttackedXP", 0);
            DropMoney = (int) XMLDataHelper.Parse(node, "DropMoney", 0);
            SkillPoint = (int) XMLDataHelper.Parse(node, "SkillPoint", 0);

            HPLimit = (int) XMLDataHelper.Parse(node, "HPLimit", 0);
            HPRegen = (int) XMLDataHelper.Parse(node, "HPRegen", 0);

            MPLimit = (int) XMLDataHelper.Parse(node, "MPLimit", 0);
            MPRegen = (int) XMLDataHelper.Parse(node, "MPRegen", 0);

            XPLimit = (int) XMLDataHelper.Parse(node, "XPLimit", 0);
            XPRegen = (int) XMLDataHelper.Parse(node, "XPRegen", 0);
            ExpRegen = (int) XMLDataHelper.Parse(node, "ExpRegen", 0);

            AD = (int) XMLDataHelper.Parse(node, "AD", 0);
            AP = (int) XMLDataHelper.Parse(node, "AP", 0);

            Armor = (int) XMLDataHelper.Parse(node, "Armor", 0);
            SpellBlock = (int) XMLDataHelper.Parse(node, "SpellBlock", 0);

            AtkSpeed = (int) XMLDataHelper.Parse(node, "AtkSpeed", 0);
            MoveSpeed = (int) XMLDataHelper.Parse(node, "MoveSpeed", 0);

            HealthStealth = (int) XMLDataHelper.Parse(node, "HealthStealth", 0);
            SpellVamp = (int) XMLDataHelper.Parse(node, "SpellVamp", 0);

            ColdDown = (int) XMLDataHelper.Parse(node, "ColdDown", 0);
            Toughness = (int) XMLDataHelper.Parse(node, "Toughness", 0);

            CriPro = (int) XMLDataHelper.Parse(node, "CriPro", 0);
            CriDmg = (int) XMLDataHelper.Parse(node, "CriDmg", 0);
            // Both skill crit fields read Skill-prefixed attributes, and the damage field is
            // filled before the chance field.
            APCriDmg = (int) XMLDataHelper.Parse(node, "SkillCriDmg", 0);
	          APCri = (int) XMLDataHelper.Parse(node, "SkillCriPro", 0);
            ArmorPen = (int) XMLDataHelper.Parse(node, "ArmorPen", 0);
            ArmorPenRat = (int) XMLDataHelper.Parse(node, "ArmorPenRat", 0);
            MagicPen = (int) XMLDataHelper.Parse(node, "MagicPen", 0);
            MagicPenRat = (int) XMLDataHelper.Parse(node, "MagicPenRat", 0);

            MoneyGain = (int) XMLDataHelper.Parse(node, "MoneyGain", 0);

            DeathTimeRat = (int) XMLDataHelper.Parse(node, "DeathTimeRat", 0);

            TotalDmgAdd = (int) XMLDataHelper.Parse(node, "TotalDmgAdd", 0);
            TotalDmgRate = (int) XMLDataHelper.Parse(node, "TotalDmgRate", 0);

            CruelShake = (int)XMLDataHelper.Parse(node, "CruelShake", 0);

            // Drop data comes from the HeroBox attributes rather than from Drop-named ones.
            DropID = (int)XMLDataHelper.Parse(node, "HeroBox", 0);
            DropPercent = (int)XMLDataHelper.Parse(node, "HeroBoxPercent", 0);

            iMaxLevel = (int)XMLDataHelper.Parse(node, "MaxLevel", 0);
        }

        /// <summary>
        /// Maps a data type to one field through a chain of equality tests. The first matching
        /// branch sets value and returns true.
        /// </summary>
        public bool GetValueByMappingType(CharactorDataDefine.EACTORDATA type,out int value)
        {
            // Most branches map a HERO_CURR_* type to the stat of the same name. The exceptions
            // are HERO_BASIC_HP_REGEN_ADD and HERO_BASIC_MP_REGEN_ADD for HPRegen and MPRegen,
            // HERO_XP_TIME_GROW_ADD for XPRegen, HERO_TOTLE_DAMAGE_ADD and HERO_TOTLE_DAMAGE_RAT
            // for the total damage fields, and HERO_CURR_CD for ColdDown.
            if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_AD)
            {
                value = AD;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_AP)
            {
                value = AP;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR)
            {
                value = Armor;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR_PEN)
            {
                value = ArmorPen;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR_PEN_RAT)
            {
                value = ArmorPenRat;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_ATK_SPEED)
            {
                value = AtkSpeed;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_DMG)
            {
                value = CriDmg;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_PRO)
            {
                value = CriPro;
                return true;
            }
	          else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_AP)
            {
                value = APCri;
                return true;
            }
	          else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_APDMG)
            {
                value = APCriDmg;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT)
            {
                value = HPLimit;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_BASIC_HP_REGEN_ADD)
            {
                value = HPRegen;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_MAGIC_PEN)
            {
                value = MagicPen;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_MAGIC_PEN_RAT)
            {
                value = MagicPenRat;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT)
            {
                value = MPLimit;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_BASIC_MP_REGEN_ADD)
            {
                value = MPRegen;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK)
            {
                value = SpellBlock;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_VAMP)
            {
                value = SpellVamp;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_TOTLE_DAMAGE_ADD)
            {
                value = TotalDmgAdd;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_TOTLE_DAMAGE_RAT)
            {
                value = TotalDmgRate;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_TOUGHNESS)
            {
                value = Toughness;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT)
            {
                value = XPLimit;
                return true;
            }
            else if (type == CharactorDataDefine.EACTORDATA.HERO_XP_TIME_GROW_ADD)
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

            // Any type without a branch, such as HERO_CURR_MOVE_SPEED, HERO_CURR_LEVEL or
            // HERO_CURR_MP, leaves value at 0 and returns false. The out parameter must be
            // assigned on every path, which is why it is set explicitly here.
            value = 0;
            return false;
        }
    }
}
