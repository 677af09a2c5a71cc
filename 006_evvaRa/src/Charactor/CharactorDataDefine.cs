/*
 * Holds the shared enums and static key lists that describe a charactor: role kinds, attribute and
 * state keys, AI and input kinds, hero positions, cost kinds and extra damage kinds. Most enums
 * add alias names set to an existing member's number, so code written with either spelling
 * compares equal; a few aliases take numbers of their own above the main range. EACTORDATA is the
 * hub: 2001–3000 holds hero attributes, 3001 upward holds states, and EDYNAMICDATA and
 * ATTRIBUTEFLAG reuse its numbers. The two static arrays are built once, when the class is
 * initialised, and list which EACTORDATA keys a hero and a PVP soldier carry.
 */
using UnityEngine;

namespace evvaRa.Charactor
{
	/// <summary>
	/// Actor data define.
	/// </summary>
	public class CharactorDataDefine
	{		
		/// <summary>
		/// Role mode.
		/// </summary>
		public enum EACTORROLEMODE
		{
			/// <summary>
			/// NORMAL_MODE is 0, so a field of this enum left at its default is in normal mode; the
			/// next two members follow as 1 and 2.
			/// </summary>
			NORMAL_MODE = default(int),
							SKILLCHANGE_MODE,
							ATTACKCHANGE_MODE,
		}
		

		/// <summary>
		/// Role type.
		/// </summary>
		public enum EACTORROLETYPE 
		{	
			/// <summary>
			/// Members count up from 0. From EROLE_HERO through EROLE_GOD (0–10), a role's number
			/// plus 2600 gives its HERO_KILL*_NUM key in EACTORDATA, e.g. EROLE_TOWER 3 → 2603
			/// HERO_KILLTOWER_NUM. EROLE_DRAGON is 11 but its kill key is 2612, and EROLE_EYE is 12
			/// with key 2611, so that sum does not hold past GOD.
			/// </summary>
			EROLE_HERO = default(int),
			EROLE_SOLIDER,
			EROLE_BOSS, 
			EROLE_TOWER,	
			EROLE_CAMP,	
			EROLE_BASE,
			EROLE_CHEST,
			EROLE_BEAST,
			EROLE_LEVEL,
			EROLE_HOME,
			EROLE_GOD,		//! 水晶
			EROLE_DRAGON,
			EROLE_EYE,
			/// <summary>
			/// EROLE_NULL is 13 and EROLE_MAX is 14, so a loop below EROLE_MAX meets every role
			/// plus NULL; the aliases given their own numbers (100 and up) lie outside that range.
			/// </summary>
			EROLE_NULL,
			EROLE_MAX,
			// Other files name these their own way; each name below stands for one of the values
			// above, or for one of its own.
			ACTORROLETYPE_BASE = EROLE_BASE,
			/// <summary>
			/// Because several names share one number, Enum.ToString and the debugger may show any
			/// of them for a value, and a switch cannot list two names of the same number as
			/// separate cases.
			/// </summary>
			ACTORROLETYPE_BOSS = EROLE_BOSS,
			ACTORROLETYPE_BOSS_SERVANT = EROLE_BOSS,
			ACTORROLETYPE_BUILDING = EROLE_BASE,
			ACTORROLETYPE_HERO = EROLE_HERO,
			ACTORROLETYPE_MONSTER = EROLE_BEAST,
			ACTORROLETYPE_PLAYER = EROLE_HERO,
			ACTORROLETYPE_PLAYER_SERVANT = EROLE_SOLIDER,
			ACTORROLETYPE_SERVANT = EROLE_SOLIDER,
			ACTORROLETYPE_TOWER_BOSS = EROLE_TOWER,
			ACTORTYPE_EYE = EROLE_EYE,
			/// <summary>
			/// FOLLOW_NPC and the other names set to 100–110 each have a number no other member
			/// uses, so they never equal any main role.
			/// </summary>
			ACTORTYPE_FOLLOW_NPC = 100,
			ACTORTYPE_HERO = EROLE_HERO,
			ACTORTYPE_NEUTRAL_ORGANISM = 101,
			ACTORTYPE_OTHERSUB = 102,
			ACTORTYPE_SOLDIER = EROLE_SOLIDER,
			ACTORTYPE_TOWER = EROLE_TOWER,
			ACTORTYPE_TOWER_BASE = 110,
			ACTORTYPE_TOWER_NEXUS = EROLE_BASE,
			ActorRoleType_Base = EROLE_BASE,
			ActorRoleType_Tower = EROLE_TOWER,
			AT_MONSTER_CRYSTAL = EROLE_GOD,
			AT_MONSTER_TOWER = EROLE_TOWER,
			BASE = EROLE_BASE,
			BOSS = EROLE_BOSS,
			BOSSMONSTER = EROLE_BOSS,
			BOX = EROLE_CHEST,
			/// <summary>
			/// BUILDING is EROLE_TOWER (3) while ACTORROLETYPE_BUILDING is EROLE_BASE (5), so the
			/// two building spellings match different values.
			/// </summary>
			BUILDING = EROLE_TOWER,
			BUILDING_MAIN = EROLE_BASE,
			CAPTAIN = EROLE_HERO,
			CHARACTOR_ROLE_HERO = EROLE_HERO,
			CHARACTOR_SUCCUBUS = 103,
			CHEST = EROLE_CHEST,
			CREEP = EROLE_SOLIDER,
			CRYSTAL = EROLE_GOD,
			EACTORROLETYPE_BARRACK = EROLE_CAMP,
			/// <summary>
			/// This name is EROLE_HERO (0), while MONSTER, Monster and ACTORROLETYPE_MONSTER are
			/// EROLE_BEAST (7); a hero value matches this name, a beast does not.
			/// </summary>
			EACTORROLETYPE_MONSTER = EROLE_HERO,
			EACTORROLETYPE_PLAYER = EROLE_HERO,
			EACTORROLETYPE_TOWER = EROLE_TOWER,
			EACTORROLE_FIGHT = EROLE_HERO,
			EACTORROLE_HERO = EROLE_HERO,
			EACTORROLE_SOLDIER = EROLE_SOLIDER,
			EACT_HERO = EROLE_HERO,
			EART_PLAYER_HERO = EROLE_HERO,
			ELITEMONSTER = EROLE_BOSS,
			EROLETYPE_AISSO = 104,
			EROLETYPE_HERO = EROLE_HERO,
			EROLETYPE_HERO_CO = EROLE_HERO,
			EROLETYPE_SOLDIER = EROLE_SOLIDER,
			FIGHTER = EROLE_HERO,
			GOLD_HERO = EROLE_HERO,
			GOLD_STAGE = EROLE_GOD,
			HEALER = EROLE_HERO,
			HERO = EROLE_HERO,
			HOME = EROLE_HOME,
			HOUSE = EROLE_CAMP,
			MADARMY = EROLE_BASE,
			MAINROLE = EROLE_HERO,
			MAIN_TOWER = EROLE_TOWER,
			MINDEYE = EROLE_EYE,
			MONSTER = EROLE_BEAST,
			MainCharactor = EROLE_HERO,
			Monster = EROLE_BEAST,
			NATURAL = EROLE_BEAST,
			NORMAL = EROLE_SOLIDER,
			OBSTACLE = 105,
			PC = EROLE_HERO,
			PET = 106,
			PHANTOM = 107,
			PLAYER = EROLE_HERO,
			Player = EROLE_HERO,
			PORTAL = EROLE_EYE,
			RELIVE_MAIN = EROLE_HOME,
			SOLDIER = EROLE_SOLIDER,
			Soldier = EROLE_SOLIDER,
			Slave = 108,
			TANK = EROLE_HERO,
			TOTEM = EROLE_EYE,
			TOWER = EROLE_TOWER,
			WATCHTOWER = EROLE_TOWER,
			WEAPON = 109,
		}
		/// <summary>
		/// Attribute enums.
		/// </summary>
		public enum EACTORDATA 
		{
			/// <summary>
			/// Hero attribute keys lie from HERO_BEGIN to HERO_END (3000) in blocks: the 2100s for
			/// life, the 2200s for energy, the 2300s for XP, the 2400s and 2500s for combat stats.
			/// Numbers skipped between members, such as 2002, 2003 or 2104, have no key.
			/// </summary>
			HERO_BEGIN = 2001,
			
			HERO_CURR_LEVEL = 2004,
			HERO_CURR_EXP = 2005,                      //当前经验值.                       
			HERO_CURR_EXP_GET_ADD = 2006,              //当前经验值获取率 
			
			HERO_CURR_HP = 2101,                       //当前生命值.
			HERO_CURR_HP_RAT = 2102,                   //生命恢复万分比.
			HERO_BASIC_HP_REGEN_ADD = 2103,            //基础恢复值，每5秒增加的生命值.
			HERO_CURR_HP_LIMIT = 2105,                 //实时生命上限.

			HERO_CURR_MP = 2201,                       //当前能量值.
			HERO_BASIC_MP_REGEN_ADD = 2203,            //能量恢复值.
			HERO_CURR_MP_LIMIT = 2205,                 //实时能量上限.
			HERO_POWER_MP_SLOT = 2208,                 //英雄参数能量阀值

			HERO_CURR_XP = 2301,                       //当前XP值.
			HERO_CURR_XP_LIMIT = 2303,                 //当前XP值上限.
			HERO_XP_TIME_GROW_ADD = 2306,              //XP随时间增长值.
			HERO_XP_TIME_GROW_RAT = 2307,              //XP随时间增长百分比增长率.
			HERO_XP_ATK_GROW_ADD = 2308,               //攻击增加XP值.
			HERO_XP_HIT_GROW_ADD = 2310,               //被击增加XP值.
			
			HERO_CURR_AD = 2401,                       //当前物理攻击力.
			HERO_CURR_AD_ADD = 2402,                   //物理攻击力加成.
			HERO_CURR_AP = 2411,                       //当前法术攻击力.
			HERO_CURR_AP_ADD = 2412,                   //法术攻击力加成.
			
			HERO_CURR_ARMOR = 2421,                    //当前物理防御力.
			HERO_BASIC_ARMOR_ADD = 2422,               //物理防御加成.
			HERO_CURR_SPELL_BLOCK = 2431,              //当前法术防御力.
			HERO_BASIC_SB_ADD = 2432,                  //法术防御加成.
			
			HERO_CURR_ATK_SPEED = 2441,                //当前攻击速度. 
			HERO_BASIC_AS_ADD = 2442,                  //当前攻击速度加成数 = 攻击速度 /IPS
			HERO_CURR_AS_RAT = 2444,                   //基础攻击速度万分比
			HERO_BASIC_ATK_SPEED = 2445,               //基础攻击速度.
			
			HERO_CURR_MOVE_SPEED = 2451,               //当前移动速度.
			HERO_BASIC_MS_ADD = 2452,                  //基础移动速度加成.
			
			HERO_CURR_HEALTH_STEALTH = 2461,           //当前生命偷取.
			HERO_BASIC_HS_ADD = 2462,                  //基础生命偷取加成.
			
			HERO_CURR_SPELL_VAMP = 2471,               //当前法术吸血.
			HERO_BASIC_SV_ADD = 2472,                  //基础法术吸血加成.
			
			HERO_CURR_CD = 2481,                       //当前技能CD减少.
			HERO_BASIC_CD_ADD = 2482,                  //基础技能CD减少加成.
			
			HERO_CURR_TOUGHNESS = 2491,                //当前韧性.
			HERO_BASIC_TOUGH_ADD = 2492,               //基础韧性加成.
			
			HERO_CURR_CRI_PRO = 2501,                  //当前暴击几率.
			HERO_BASIC_CRI_PRO_ADD = 2502,             //基础暴击几率加成.
			HERO_CURR_CRI_DMG = 2511,                  //当前暴击伤害.
			HERO_BASIC_CRI_DMG_ADD = 2512,             //基础暴击伤害加成.
			
			HERO_CURR_ARMOR_PEN = 2521,                //当前物理穿透.
			HERO_BASIC_ARMOR_PEN_ADD = 2522,           //基础物理穿透加成.
			HERO_BASIC_ARMOR_PEN_RAT = 2523,           //基础物理穿透率.
			/// <summary>
			/// EACT_PARAM_ARMOR_PENETRATION_RATIO below points at this key (2524), not at 2523; the
			/// magic pair is laid out the same way, its ratio alias on 2534.
			/// </summary>
			HERO_CURR_ARMOR_PEN_RAT = 2524,            //基础物理穿透率
			
			HERO_CURR_MAGIC_PEN = 2531,                //当前魔法穿透.
			HERO_BASIC_MAGIC_PEN_ADD = 2532,           //基础魔法穿透加成率.
			HERO_BASIC_MAGIC_PEN_RAT = 2533,           //基础魔法穿透加成.
			HERO_CURR_MAGIC_PEN_RAT = 2534,			   //基础魔法加成
			
			HERO_CURR_BATTLE_MONEY = 2541,             //当前战斗金币.
			HERO_BASIC_BATTLE_MONEY_ADD = 2542,        //基础战斗金币加成.
			
			HERO_CURR_DEATH_TIME = 2551,               //当前死亡时间.
			HERO_BASIC_DEATH_TIME_ADD = 2552,          //基础死亡时间加成.
			HERO_CURR_DEATH_TIME_RAT = 2554, 		   //死亡时间倍率 
			
			HERO_SKILL_LEVEL_ADD = 2561,               //技能等级增加值.
			
			HERO_TOTLE_DAMAGE_ADD = 2571,              //总伤害加成.
			HERO_TOTLE_DAMAGE_RAT = 2572,              //总伤害加成比率
			
			HERO_HIT_RATE = 2581,                      //当前命中几率.
			HERO_CRI_BLOCK = 2591,                     //暴击防御几率.

			/// <summary>
			/// HERO_KILLROLE_BEGIN and HERO_KILLHERO_NUM are both 2600, so the kill block starts on
			/// the hero counter. Counters run 2600–2612, and HERO_KILLROLE_END (2620) leaves
			/// 2613–2619 with no member.
			/// </summary>
			HERO_KILLROLE_BEGIN = 2600,               
			HERO_KILLHERO_NUM = 2600,                  //击杀英雄数.
			HERO_KILLSOLIDER_NUM = 2601,               //击杀小兵数.
			HERO_KILLBOSS_NUM = 2602,                  //击杀野怪数.
			HERO_KILLTOWER_NUM = 2603,                 //击杀防御塔数.
			HERO_KILLCAMP_NUM = 2604,                  //击杀哨塔数.
			HERO_KILLBASE_NUM = 2605,                  //击杀补给箱数.
			HERO_KILLCHEST_NUM = 2606,                 //击杀高富帅箱数.
			HERO_KILLLBEAST_NUM = 2607,                //击杀野兽数.
			HERO_KILLLEVEL_NUM = 2608,                 //击杀关卡怪数.
			HERO_KILLHOME_NUM = 2609,                  //击杀老巢数.
			HERO_KILLGOD_NUM = 2610,                   //击杀水晶数.
			HERO_KILLEYE_NUM = 2611,                   //击杀守护之眼数.
			HERO_KILLDRAGON_NUM = 2612,                //击杀毁灭怪数.
			HERO_KILLROLE_END = 2620,    
			
			HERO_CURR_CRI_AP = 2621,                   //当前魔法暴击率.
			HERO_CURR_CRI_APDMG = 2631,                //当前魔法暴击伤害百分比.
			
			HERO_ATTACK_DISTANCE = 2701,               //攻击距离.
			/// <summary>
			/// Skill-range keys span 2711–2714; 2712 and 2713 have no names and can be reached only
			/// as BEGIN plus an offset. HERO_SKILL_DISTANCE_END shares 2714 with HERO_HEAL_ADD, so
			/// reading the end key reads the heal amount.
			/// </summary>
			HERO_SKILL_DISTANCE_BEGIN =2711,              
			HERO_SKILL_DISTANCE_END = 2714,              
			HERO_HEAL_ADD = 2714,                      //加血量.
			HERO_HEAL_ADD_RATE = 2715,                 //加血比率.
			HERO_HEALTOTAL_RATE = 2716,                //加血总量比率
			
			HERO_APPEND_VALUE = 2990,                  //保留区域.
			HERO_APPEND_VALUE_END = 2999,
			
			HERO_END = 3000,

			// The names the hero info panels give these values.
			PHYSICAL_ATTACK = HERO_CURR_AD, SPELL_ATTACK = HERO_CURR_AP,
			/// <summary>
			/// Each alias here equals an attribute key above and adds no slot; reading or writing
			/// through either name hits the same value.
			/// </summary>
			PHYSICAL_DEFENCE = HERO_CURR_ARMOR, MAGIC_DEFENCE = HERO_CURR_SPELL_BLOCK,
			EACT_PARAM_CURXP = HERO_CURR_XP, EACT_PARAM_MAXXP = HERO_CURR_XP_LIMIT,
			EACT_PARAM_XPREGENERATERATE = HERO_XP_TIME_GROW_ADD,
			// XP that grows by nothing over time does not regenerate by itself (0 = no auto regen).
			EACT_PARAM_AUTOREGENERATEFLAG = HERO_XP_TIME_GROW_ADD,
			EACT_PARAM_CURLIFE = HERO_CURR_HP, EACT_PARAM_MAXLIFE = HERO_CURR_HP_LIMIT,
			EACT_PARAM_LIFEREGENERATERATE = HERO_BASIC_HP_REGEN_ADD,
			EACT_PARAM_CURMAGIC = HERO_CURR_MP, EACT_PARAM_MAXMAGIC = HERO_CURR_MP_LIMIT,
			EACT_PARAM_MAGICREGENERATERATE = HERO_BASIC_MP_REGEN_ADD,
			EACT_PARAM_ARMOR_PENETRATION = HERO_CURR_ARMOR_PEN, EACT_PARAM_ARMOR_PENETRATION_RATIO = HERO_CURR_ARMOR_PEN_RAT,
			EACT_PARAM_MAGIC_PENETRATION = HERO_CURR_MAGIC_PEN, EACT_PARAM_MAGIC_PENETRATION_RATIO = HERO_CURR_MAGIC_PEN_RAT,
			EACT_PARAM_ATTACKPOWER = HERO_CURR_AD, EACT_PARAM_MAGICATTACKPOWER = HERO_CURR_AP,
			EACT_PARAM_ARMOR = HERO_CURR_ARMOR, EACT_PARAM_MAGICARMOR = HERO_CURR_SPELL_BLOCK,
			EACT_PARAM_ATTACKSPEED = HERO_CURR_ATK_SPEED, EACT_PARAM_MOVESPEED = HERO_CURR_MOVE_SPEED,
			EACT_PARAM_AUTOAIDRATE = HERO_CURR_HEALTH_STEALTH, EACT_PARAM_MAGICAIDRATE = HERO_CURR_SPELL_VAMP,
			EACT_PARAM_MAGICCOOLDOWN = HERO_CURR_CD, EACT_PARAM_TOUGHNESS = HERO_CURR_TOUGHNESS,
			/// <summary>
			/// Each alias has an explicit value; a member added after this line without one would
			/// take EACT_PARAM_ATTACKDISTANCE plus one (2702), not a state number.
			/// </summary>
			EACT_PARAM_CRIT = HERO_CURR_CRI_PRO, EACT_PARAM_ATTACKDISTANCE = HERO_ATTACK_DISTANCE,

			//角色状态
            STATE_BEGIN = 3001,
			/// <summary>
			/// STATE_MOVE shares 3001 with STATE_BEGIN, and the states after it count up by one
			/// with no gaps, e.g. STATE_SKILL is 3008. Inserting a state renumbers every later one,
			/// which also changes the number ATTRIBUTEFLAG.NORMAL_SKILL_LOGIC_STATE carries if the
			/// insert lands before STATE_SKILL.
			/// </summary>
			STATE_MOVE = 3001,
			STATE_RAMDON_MOVE,
			STATE_HIT_BACK,
			STATE_HIT_DOWN,
			STATE_HIT_FLOAT,
			STATE_CHANGE_HERO,
			STATE_NORMAL_ATTACK,
			STATE_SKILL,
			STATE_SHOP,
			STATE_USE_ITEM,
			STATE_ATTACKED,
			STATE_HEALED,
			STATE_ACTIVATED,
			STATE_EXP,
			STATE_BATTLE_MONEY,
			STATE_EYE,
			STATE_INCOMBAT,
			STATE_PATH_REVERSE,
			STATE_NGOD,
			STATE_HERO_REVERSE,
			STATE_DODGE,
			STATE_ROTATE,
			STATE_CRI_DAMAGE,

			STATE_CAN_CHANGE_TARGET,
            STATE_CAN_BE_TARGETED,
			STATE_CAN_PLAY_ANIM,
			STATE_CAN_CHANGSTATE,
			STATE_CAN_JOYSTICK,
			STATE_CONTROLLERED,

			/// <summary>
			/// STATE_END is 3030, one past STATE_CONTROLLERED, so STATE_END minus STATE_BEGIN gives
			/// the 29 states.
			/// </summary>
			STATE_END,
		}

		/// <summary>
		/// Logic state flags of a charactor; each is kept under the EACTORDATA state it names.
		/// </summary>
		public enum ATTRIBUTEFLAG : ulong
		{
			/// <summary>
			/// The value is the state number itself, 3008 widened to ulong, not a single bit;
			/// casting EACTORDATA.STATE_SKILL to ulong gives the same number.
			/// </summary>
			NORMAL_SKILL_LOGIC_STATE = (ulong)EACTORDATA.STATE_SKILL,	// skills may be used
		}

		/// <summary>
		/// Character ai.
		/// </summary>
		public enum EACTORAITYPE
		{
			/// <summary>
			/// EAI_NONE is 0, so an unset field means no AI; EAI_MAX (3) counts the kinds and is
			/// not a kind itself.
			/// </summary>
			EAI_NONE = default(int),	//! 无意
			EAI_PLAYER,					//! 主角色
			EAI_AI,						//! AI

			EAI_MAX,
		}
		
		
		/// <summary>
		/// Character action.
		/// </summary>
		public enum EACTORACTIONTYPE
		{
			EROLEACTION_ACQTYPE = default(int),	//ACT键操作类型
			EROLEACTION_QUARDTYPE,   //Q键操作类型
			EROLEACTION_ROUNDTYPE,   //摇杆操作类型
			/// <summary>
			/// NPCTYPE is set to 4, so no member has 3 and EROLEACTION_MAXTYPE becomes 5; a loop up
			/// to MAXTYPE meets 3 with no name.
			/// </summary>
			EROLEACTION_NPCTYPE = 4,	 //NPC操作类型

			EROLEACTION_MAXTYPE,
			// SubClass values of the unit table that the minimap and the fog tell apart.
			HERO_TYPE_EMBODIMENT = 11,
			// A hero-like unit another unit made (clone, summon): the HP bar and kill notices name it so.
			ECATEGORY_CREATOR = HERO_TYPE_EMBODIMENT,
			SUMMONED = HERO_TYPE_EMBODIMENT,
			/// <summary>
			/// These SubClass values lie above MAXTYPE (5), so they never equal an input kind: 11
			/// for made hero-like units, 21 and 22 for towers, 31 last; TOWER_BASE and
			/// TOWER_CAMP_BASE are the same 22.
			/// </summary>
			TOWER_TYPE_CRYSTAL = 21,
			TOWER_CAMP_BASE = 22,
			TOWER_BASE = TOWER_CAMP_BASE,
			BATONECORPS = 31,
		}
		
		/// <summary>
		/// 通过该键值可以区分英雄所属的位置则一
				/// </summary>
		public enum KeyType
		{
			/// <summary>
			/// Key_None is 0 and the positions follow as 1–6, warrior 1 through helper 6.
			/// </summary>
			Key_None,
			Key_Warrior,
			Key_Master,
			Key_Shooter,
			Key_Assassin,
			Key_Tank,
			/// <summary>
			/// Of the alias spellings that follow, none is given to Key_Tank (5), so a tank can
			/// only be written in its Key_ form.
			/// </summary>
			Key_Helper,	
			// The spellings the target cells use.
			STRIKE = Key_Warrior, CONTROLLER = Key_Master, SHOOTER = Key_Shooter, ASSASSIN = Key_Assassin, SUPPORTER = Key_Helper,
		}

		/// <summary>
		/// The dynamic data keys the HP bars read, as EACTORDATA numbers.
		/// </summary>
		public enum EDYNAMICDATA
		{
			/// <summary>
			/// Each member copies the EACTORDATA number, so casting between the two enums keeps the
			/// key: EDATA_BLOOD is 2101, the same as HERO_CURR_HP. Only level, experience, life,
			/// energy and XP with their limits are listed.
			/// </summary>
			EDATA_HEROLEVEL = EACTORDATA.HERO_CURR_LEVEL,
			EDATA_HEROEXP = EACTORDATA.HERO_CURR_EXP,
			EDATA_BLOOD = EACTORDATA.HERO_CURR_HP,
			EDATA_BLOODTOTAL = EACTORDATA.HERO_CURR_HP_LIMIT,
			EDATA_MAGIC = EACTORDATA.HERO_CURR_MP,
			EDATA_MAGICTOTAL = EACTORDATA.HERO_CURR_MP_LIMIT,
			EDATA_XP = EACTORDATA.HERO_CURR_XP,
			EDATA_XPTOTAL = EACTORDATA.HERO_CURR_XP_LIMIT,
		}

		/// <summary>
		/// 通过该键值可以区分英雄在10秒内的前期，中期和后期
		/// </summary>
		public enum SecondKeyType
		{
			/// <summary>
			/// The numbers do not follow time order: Later is 1 and Middle is 2, with the two mixed
			/// phases at 3 and 4, so comparing with &lt; or &gt; does not give earlier-to-later
			/// order.
			/// </summary>
			SecondKey_Earlier,
			SecondKey_Later,
			SecondKey_Middle,
			SecondKey_EarlierMiddle,
			SecondKey_LaterMiddle,			
		}
		
		/// <summary>
		/// Actor consum type.
		/// </summary>
		public enum EACTORCONSUMTYPE
		{
			/// <summary>
			/// ECONSUM_NONE is 0, so a field left at default means no cost; magic follows as 1 and
			/// XP as 2.
			/// </summary>
			ECONSUM_NONE = default(int),
			ECONSUM_MAGIC,              //magic
			ECONSUM_XP,                 //feihuang
			// Other files name these their own way; each name below stands for one of the values
			// above, or for one of its own.
			ACTOR_CONSUMETYPE_ENERGY = ECONSUM_XP,
			ACTOR_CONSUMETYPE_MP = ECONSUM_MAGIC,
			ACTOR_CONSUMETYPE_RAGE = ECONSUM_XP,
			ACTOR_CONSUMT_ENERGY = ECONSUM_XP,
			ACTOR_CONSUMT_MAGIC = ECONSUM_MAGIC,
			ACTOR_CONSUMT_SHORTAGE = 100,
			/// <summary>
			/// ACT_ENERGY is 101, a number of its own, while ACT_RAGE and every other energy
			/// spelling equal ECONSUM_XP (2), so a check against ECONSUM_XP does not match
			/// ACT_ENERGY. ACTOR_CONSUMT_SHORTAGE (100) likewise matches none of the three main
			/// kinds.
			/// </summary>
			ACT_ENERGY = 101,
			ACT_NONE = ECONSUM_NONE,
			ACT_RAGE = ECONSUM_XP,
			EACT_ENERGY = ECONSUM_XP,
			EACT_MAGIC = ECONSUM_MAGIC,
			EACT_MAGICS = ECONSUM_MAGIC,
			EACT_NONE = ECONSUM_NONE,
			ECONSUMTYPE_MP = ECONSUM_MAGIC,
			ECONSUMTYPE_NONE = ECONSUM_NONE,
			ECONSUMTYPE_RAGE = ECONSUM_XP,
			ECT_MP = ECONSUM_MAGIC,
			ECT_NONE = ECONSUM_NONE,
			ECT_XP = ECONSUM_XP,
			Mp = ECONSUM_MAGIC,
			Xp = ECONSUM_XP,
		}
		
		/// <summary>
		/// 额外数据类型
		/// </summary>
		public enum CharactorExtraDataType
		{
			/// <summary>
			/// Slot 0 holds the normal attack's skill and slots 1–25 hold skills; ExtraDataMax
			/// follows End as 26, so an array of ExtraDataMax entries covers 0–25.
			/// </summary>
			ExtraAttakcSkill = 0,	//普攻的技能

			ExtraSkill_Begin = 1,
			ExtraSkill_End = 25,
				
			ExtraDataMax,
		};

		/// <summary>
		/// 英雄属性列表。
		/// </summary>
		public static EACTORDATA[] EACTORDATA_ARRAY = _Init_EACTORDATA();
		/// <summary>
		/// Builds the hero key list through the EACTORDATA_ARRAY initializer, from 2001 up to 3000
		/// in numeric order. The range markers HERO_BEGIN, HERO_KILLROLE_END, HERO_APPEND_VALUE_END
		/// and HERO_END are entries too, so code walking the list meets them. The hero kill counter
		/// is present through HERO_KILLROLE_BEGIN, which has its number 2600, and HERO_HEAL_ADD
		/// through HERO_SKILL_DISTANCE_END, which shares 2714; skill ranges 2712–2713 are not
		/// listed.
		/// </summary>
		private static EACTORDATA[] _Init_EACTORDATA() 
		{
			return new EACTORDATA[]{
				EACTORDATA.HERO_BEGIN,
					
				EACTORDATA.HERO_CURR_LEVEL,			
				EACTORDATA.HERO_CURR_EXP,                      //当前经验值.                       
				EACTORDATA.HERO_CURR_EXP_GET_ADD,              //当前经验值获取率 
				
				EACTORDATA.HERO_CURR_HP,                       //当前生命值.
				EACTORDATA.HERO_CURR_HP_RAT,                   //生命恢复万分比.
				EACTORDATA.HERO_BASIC_HP_REGEN_ADD,            //基础恢复值，每5秒增加的生命值.
				EACTORDATA.HERO_CURR_HP_LIMIT,                 //实时生命上限.
				
				EACTORDATA.HERO_CURR_MP,                       //当前能量值.
				EACTORDATA.HERO_BASIC_MP_REGEN_ADD,            //能量恢复值.
				EACTORDATA.HERO_CURR_MP_LIMIT,                 //实时能量上限.
				EACTORDATA.HERO_POWER_MP_SLOT,	
				
				EACTORDATA.HERO_CURR_XP,                       //当前XP值.
				EACTORDATA.HERO_CURR_XP_LIMIT,                 //当前XP值上限.
				EACTORDATA.HERO_XP_TIME_GROW_ADD,              //XP随时间增长值.
				EACTORDATA.HERO_XP_TIME_GROW_RAT,              //XP随时间增长百分比增长率.
				EACTORDATA.HERO_XP_ATK_GROW_ADD,               //攻击增加XP值.
				EACTORDATA.HERO_XP_HIT_GROW_ADD,               //被击增加XP值.
				
				EACTORDATA.HERO_CURR_AD,                       //当前物理攻击力.
				EACTORDATA.HERO_CURR_AD_ADD,                   //物理攻击力加成.
				EACTORDATA.HERO_CURR_AP,                       //当前法术攻击力.
				EACTORDATA.HERO_CURR_AP_ADD,                   //法术攻击力加成.
				
				EACTORDATA.HERO_CURR_ARMOR,                    //当前物理防御力.
				EACTORDATA.HERO_BASIC_ARMOR_ADD,               //物理防御加成.
				EACTORDATA.HERO_CURR_SPELL_BLOCK,              //当前法术防御力.
				EACTORDATA.HERO_BASIC_SB_ADD,                  //法术防御加成.
				
				EACTORDATA.HERO_CURR_ATK_SPEED,                //当前攻击速度. 
				EACTORDATA.HERO_BASIC_AS_ADD,                  //当前攻击速度加成数 = 攻击速度 /IPS
				EACTORDATA.HERO_CURR_AS_RAT,                   //基础攻击速度万分比
				EACTORDATA.HERO_BASIC_ATK_SPEED,               //基础攻击速度.
				
				EACTORDATA.HERO_CURR_MOVE_SPEED,               //当前移动速度.
				EACTORDATA.HERO_BASIC_MS_ADD,                  //基础移动速度加成.
				
				EACTORDATA.HERO_CURR_HEALTH_STEALTH,           //当前生命偷取.
				EACTORDATA.HERO_BASIC_HS_ADD,                  //基础生命偷取加成.
				
				EACTORDATA.HERO_CURR_SPELL_VAMP,               //当前法术吸血.
				EACTORDATA.HERO_BASIC_SV_ADD,                  //基础法术吸血加成.
				
				EACTORDATA.HERO_CURR_CD,                       //当前技能CD减少.
				EACTORDATA.HERO_BASIC_CD_ADD,                  //基础技能CD减少加成.
				
				EACTORDATA.HERO_CURR_TOUGHNESS,                //当前韧性.
				EACTORDATA.HERO_BASIC_TOUGH_ADD,               //基础韧性加成.
				
				EACTORDATA.HERO_CURR_CRI_PRO,                  //当前暴击几率.
				EACTORDATA.HERO_BASIC_CRI_PRO_ADD,             //基础暴击几率加成.
				EACTORDATA.HERO_CURR_CRI_DMG,                  //当前暴击伤害.
				EACTORDATA.HERO_BASIC_CRI_DMG_ADD,             //基础暴击伤害加成.
				
				EACTORDATA.HERO_CURR_ARMOR_PEN,                //当前物理穿透.
				EACTORDATA.HERO_BASIC_ARMOR_PEN_ADD,           //基础物理穿透加成.
				EACTORDATA.HERO_BASIC_ARMOR_PEN_RAT,           //基础物理穿透率.
				EACTORDATA.HERO_CURR_ARMOR_PEN_RAT,
				
				EACTORDATA.HERO_CURR_MAGIC_PEN,                //当前魔法穿透.
				EACTORDATA.HERO_BASIC_MAGIC_PEN_ADD,           //基础魔法穿透加成率.
				EACTORDATA.HERO_BASIC_MAGIC_PEN_RAT,           //基础魔法穿透加成.
				EACTORDATA.HERO_CURR_MAGIC_PEN_RAT,
				
				EACTORDATA.HERO_CURR_BATTLE_MONEY,             //当前战斗金币.
				EACTORDATA.HERO_BASIC_BATTLE_MONEY_ADD,        //基础战斗金币加成.
				
				EACTORDATA.HERO_CURR_DEATH_TIME,               //当前死亡时间.
				EACTORDATA.HERO_BASIC_DEATH_TIME_ADD,          //基础死亡时间加成.
				EACTORDATA.HERO_CURR_DEATH_TIME_RAT,
				
				EACTORDATA.HERO_SKILL_LEVEL_ADD,               //技能等级增加值.
				
				EACTORDATA.HERO_TOTLE_DAMAGE_ADD,              //总伤害加成.
				EACTORDATA.HERO_TOTLE_DAMAGE_RAT,              //总伤害加成比率
				
				EACTORDATA.HERO_HIT_RATE,                      //当前命中几率.
				EACTORDATA.HERO_CRI_BLOCK,                     //暴击防御几率.
				
				EACTORDATA.HERO_KILLROLE_BEGIN,
				EACTORDATA.HERO_KILLROLE_BEGIN,
				EACTORDATA.HERO_KILLSOLIDER_NUM,                            //击杀小兵数.
				EACTORDATA.HERO_KILLBOSS_NUM,                               //击杀野怪数.
				EACTORDATA.HERO_KILLTOWER_NUM,                              //击杀防御塔数.
				EACTORDATA.HERO_KILLCAMP_NUM,                               //击杀哨塔数.
				EACTORDATA.HERO_KILLBASE_NUM,                               //击杀补给箱数.
				EACTORDATA.HERO_KILLCHEST_NUM,                              //击杀高富帅箱数.
				EACTORDATA.HERO_KILLLBEAST_NUM,                             //击杀野兽数.
				EACTORDATA.HERO_KILLLEVEL_NUM,                              //击杀关卡怪数.
				EACTORDATA.HERO_KILLHOME_NUM,                               //击杀老巢数.
				EACTORDATA.HERO_KILLGOD_NUM,                                //击杀水晶数.
				EACTORDATA.HERO_KILLEYE_NUM,                                //击杀守护之眼数.
				EACTORDATA.HERO_KILLDRAGON_NUM,                             //击杀毁灭怪数.
				EACTORDATA.HERO_KILLROLE_END,    
				
				EACTORDATA.HERO_CURR_CRI_AP,                                //当前魔法暴击率.
				EACTORDATA.HERO_CURR_CRI_APDMG,                             //当前魔法暴击伤害百分比.
				
				EACTORDATA.HERO_ATTACK_DISTANCE,                            //攻击距离.
				EACTORDATA.HERO_SKILL_DISTANCE_BEGIN,
				EACTORDATA.HERO_SKILL_DISTANCE_END,
				EACTORDATA.HERO_HEAL_ADD_RATE,                              //加血比率.
				EACTORDATA.HERO_HEALTOTAL_RATE,                             //加血总量比率.
				EACTORDATA.HERO_APPEND_VALUE,                               //保留区域.
				EACTORDATA.HERO_APPEND_VALUE_END,
				
				EACTORDATA.HERO_END,

				};
		}

		/// <summary>
		/// PVP小兵属性列表
		/// </summary>
		public static EACTORDATA[] EACTORDATA_ARRAY_PVP_SOLDIER = _Init_EACTORDATA_PVP_SOLDIER();
		/// <summary>
		/// Lists the smaller PVP soldier key set: level, life, skill level bonus, physical attack,
		/// both defences, attack and move speed, plus the begin, reserve and end markers. Unlike
		/// the hero list it is not in numeric order, since HERO_SKILL_LEVEL_ADD (2561) comes before
		/// HERO_CURR_AD (2401), so a binary search over it would miss keys.
		/// </summary>
		private static EACTORDATA[] _Init_EACTORDATA_PVP_SOLDIER()
		{
			return new EACTORDATA[]
			{
				EACTORDATA.HERO_BEGIN,				
				EACTORDATA.HERO_CURR_LEVEL,
				EACTORDATA.HERO_CURR_HP,
				EACTORDATA.HERO_CURR_HP_RAT,	
				EACTORDATA.HERO_CURR_HP_LIMIT,
				EACTORDATA.HERO_SKILL_LEVEL_ADD,
				EACTORDATA.HERO_CURR_AD,	
				EACTORDATA.HERO_CURR_ARMOR,	
				EACTORDATA.HERO_CURR_SPELL_BLOCK,	
				EACTORDATA.HERO_CURR_ATK_SPEED,
				EACTORDATA.HERO_CURR_MOVE_SPEED,
				EACTORDATA.HERO_APPEND_VALUE,
				EACTORDATA.HERO_APPEND_VALUE_END,
				EACTORDATA.HERO_END,				
			};
		}
		
		/// <summary>
		/// 角色附加物理伤害类型
		/// </summary>
		public enum EATKDMGTYPE
		{
			/// <summary>
			/// NORMAL is 0, so a field left at default means no extra weapon damage kind.
			/// EACTORROLETYPE also has a NORMAL (1) and a WEAPON (109), so these names match
			/// different numbers in the two enums.
			/// </summary>
			NORMAL = default(int),                 //正常
			WEAPON,                                //武器类型
			CHANGE_WEAPON,                         //武器替换
		};
	}
}
