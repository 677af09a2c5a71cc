/*
 * Gathers shared names and tunables into one partial singleton class: scene names as compile-time
 * constants, a few integer ids, a struct of HUD text parameters, and many static strings naming
 * keys, parameters, model nodes, resource paths and delegates. Const members are written into each
 * caller when it compiles. The static fields are writable, so any code may reassign them during a
 * run and every later reader sees the new value.
 */
using UnityEngine;
using System;
using cybeZo;
/// <summary>
/// Global define.
/// </summary>
namespace selneRo.Project.Assets.Scripts.DataManager
{
    public partial class GlobalDefine : TSingleton<GlobalDefine>, IDisposable
    {

        /// <summary>
        /// Scene name strings, compared and used by their text rather than by which constant holds
        /// them.
        /// </summary>
        public const string LEVEL_HALL = "GameHallScene";//形象场景
        /// <summary>
        /// Holds the same text as OFFLINELEVEL_HALL further down.
        /// </summary>
        public const string LEVEL_HALL_OFFLINE = "OffLineHallScene";//离线大厅的ID
        /// <summary>
        /// LEVEL_BATTLE and LEVEL_BATTLE2V2 are both "ICE", so a scene name alone cannot tell these
        /// two apart.
        /// </summary>
        public const string LEVEL_BATTLE = "ICE";//地图1
        public const string LEVEL_BATTLE2V2 = "ICE";
        public const string LEVEL_PVEBATTLE = "FIRE";
        public const string LEVEL_TUTORIAL = "Tutorial";
        public const string LEVEL_TEACH_NORAML = "3v3Teach"; //3v3
        public const string LEVEL_TEACH_ADVANCE = "TeachAdvance"; //5v5
        public const string LEVEL_TEACH = "Teaching";
        //地图1
        public const string LEVEL_PVESHBATTLE = "PVE_shouhu";
        //地图2
        public const string LEVEL_PVEHSBATTLE = "PVE_husong";
        //地图3
        public const string LEVEL_PVEJSBATTLE = "PVE_JiSha";

        /// <summary>
        /// Three loading scene names, told apart only by the suffixes 2 and 3.
        /// </summary>
        public const string LEVEL_LOADING_NORMAL = "LoadingScene";
        public const string LEVEL_LOADING_TO_BATTLE = "LoadingScene2";
        public const string LEVEL_LOADING_TO_BATTLE5V5 = "LoadingScene3";
        /// <summary>
        /// Battle scene names by mode. RELAX5V5 is the 5v5 map name with an _ice suffix.
        /// </summary>
        public const string LEVEL_BATTLE_3V3 = "3v3new_caodi";
        public const string LEVEL_BATTLE_3V3_PRO = "3v3Pro";
        public const string LEVEL_BATTLE_3V3_GOD = "3v3_ice";
        public const string LEVEL_BATTLE_5V5 = "5v5_01";
        public const string LEVEL_BATTLE_RELAX5V5 = "5v5_01_ice";
        /// <summary>
        /// Repeats the 3V3 pro value "3v3Pro", so both pro entries name the same scene.
        /// </summary>
        public const string LEVEL_BATTLE_5V5_PRO = "3v3Pro";
        public const string LEVEL_BATTLE_5V5_CLONE = "Despair_Canyon";

        /// <summary>
        /// Holds the same text as LEVEL_HALL_OFFLINE; both constants name one scene.
        /// </summary>
        public const string OFFLINELEVEL_HALL = "OffLineHallScene";

        /// <summary>
        /// HERO_BAG_LENGTH is 4 and TEAM_BACKPACK_ID is -1. Both are const, so each caller keeps
        /// the value it was compiled with.
        /// </summary>
        public const int HERO_BAG_LENGTH = 4;
        public const int TEAM_BACKPACK_ID = -1;

        public const int GodDragonRoleID = 46030; //巨龙  在装备对比逻辑会用到

        //![TAG] 3V3 战车模式
        public const int LeagueTeamMode = (int)ProtoTable.TeamLimitTable.eGameRule.RULE_WCA;

        /// <summary>
        /// Does no work, because the members declared here are all const or static and an instance
        /// carries none of them.
        /// </summary>
        public GlobalDefine()
        {

        }

        /// <summary>
        /// Value type, so each assignment or argument passes a copy. A default instance has a null
        /// obj, zero stayDuration, zero srcPos and destPos, and bOB false.
        /// </summary>
        public struct STGameDelegateHUDTextAddParam
        {
            public System.Object obj;   // 对象
            public Color c;             // 颜色
            public float stayDuration;  // 停留时间
            public Vector3 srcPos;      // 起始位置
            public Vector3 destPos;     // 目的位置
            public bool bOB;            // 偏移
        }

        /// <summary>
        /// From here on the strings are static fields, not const. Their values are read at use, so
        /// reassigning one at runtime changes what every later reader gets.
        /// </summary>
        public static string ANDROID_RES_UNZIP = "x_game_android_res_unzip";

        public static string OFFLINE_USERDATA_CRC = "offline_userdata_crc";

        public static string OFFLINE_MODE_STATE = "offlinemode_state";


        //登陆信息
        public static string GAME_USER_NAME_STRING = "x_game_userName";
        //密码字段
        public static string GAME_USER_PSD_STRING = "x_game_userPwd";

        public static string GAME_USER_SID = "x_game_sid";

        //灰度测试列表
        public static string GAME_UPDATELIST_VER = "x_game_updatelist_version";
        //灰度测试列表url
        public static string GAME_UPDATELIST_URL = "x_game_updatelist_url";
        //灰度测试列表url但用于版本校验
        public static string GAME_UPDATELIST_URL2 = "x_game_updatelist_url2";
        //灰度测试列表之前版本记录
        public static string GAME_UPDATELIST_OLDVER = "x_game_updatelist_oldversion";
        //热更UI Splash版本字段
        public static string GAME_SPLASH_VER = "x_game_splash_version";
        /// <summary>
        /// Companion names to GAME_SPLASH_VER for the splash language and a newer splash version.
        /// </summary>
        public static string GAME_SPLASH_LANGUAGE = "x_game_splash_language";
        public static string GAME_SPLASH_VER_NEW = "x_game_splash_version_new";

        /// <summary>
        /// Unlike the x_game_ prefixed names, this value is the same text as its field name.
        /// </summary>
        public static string GameDeviceVersion = "GameDeviceVersion";

        //支持的地图最大x
        public static float MAX_X_POS = 40;
        //支持的地图最小x
        public static float MIN_X_POS = -34;

        //头像资源
        public static string HeroHeadAtlas = "Atlas/heroHead/heroHead";
        /// <summary>
        /// Each atlas path repeats its folder name as the last segment, as HeroHeadAtlas does with
        /// heroHead.
        /// </summary>
        public static string ItemIconAtlas = "Atlas/ItemIcon/ItemIcon";
        public static string SkillIconAtlas = "Atlas/skillIcon/skillIcon";
        public static string CharIconAtlas = "Atlas/charIcon/charIcon";

        //默认的hit corom eff ，当key没有值的时候，就用默认的
        public static int DEFALUT_DAMAGE_EFFECT = 1001;

        //一般性弹窗
        public static string AlertPrefab = "res/Prefab/Alert/AlertView";
        //装备右键快捷功能
        public static bool IntelligentUseSkill = true;
        /// <summary>
        /// Both switches start true; as writable statics, they can be turned off at runtime for
        /// every reader at once.
        /// </summary>
        public static bool IntelligentUseSkillPriorHero = true;

        //拖尾和鼠标对齐
        public static bool DragSwitchTarget = true;

        /// <summary>
        /// Starts as "pve" and, being a writable static, holds whatever battle type string was last
        /// stored.
        /// </summary>
        public static string CURRENT_BATTLE_TYPE = "pve";

        /// <summary>
        /// Parameter names follow. What gets matched is the string value, and in several entries
        /// that value differs from the field name, so trace a parameter by its value.
        /// </summary>
        public static string LUA_PARAM_LEARNING_STAGE = "LEARNING_STAGE";
        public static string LUA_PARAM_GOLD_STAGE = "GOLD_STAGE";
        public static string LUA_PARAM_SHOP_DISTANCE = "SHOP_DISTANCE";

        public static string LUA_PARAM_PROSHOP_DISTANCE3V3 = "PROSHOP_DISTANCE3V3";
        public static string LUA_PARAM_SHOP_DISTANCE3V3 = "SHOP_DISTANCE3V3";
        public static string LUA_PARAM_SHOP_DISTANCE5V5 = "SHOP_DISTANCE5V5";
        public static string LUA_PARAM_PROSHOP_DISTANCE5V5 = "PROSHOP_DISTANCE5V5";
        public static string LUA_PARAM_DLDSHOP_DISTANCE5V5 = "DLDSHOP_DISTANCE5V5";
        public static string LUA_PARAM_RELAXSHOP_DISTANCE5V5 = "RELAXSHOP_DISTANCE5V5";
        /// <summary>
        /// The field says FIGHT_TIME, but the parameter it names is QUIT_BATTLE.
        /// </summary>
        public static string LUA_PARAM_BATTLE_FIGHT_TIME = "QUIT_BATTLE";
        public static string LUA_PARAM_POSITION_SYN_TIME = "POSITION_SYN_TIME";
		public static string LUA_PARAM_POSITION_SYN_ANGLE = "POSITION_SYN_ANGLE";
		public static string LUA_PARAM_SELECTPURVIEW = "SELECTPURVIEW";
 		/// <summary>
 		/// The value is MANWANG_DIV_ANGLE. The next two give VISIBLE_PERIOD and ATTACK_SCOPE, which
 		/// also differ from their field names.
 		/// </summary>
 		public static string LUA_PARAM_BACKWARD_ANGLE = "MANWANG_DIV_ANGLE";
		public static string LUA_PARAM_HIT_SHOW_TIME = "VISIBLE_PERIOD";
		public static string LUA_PARAM_EFFECT_SHOW_DIS = "ATTACK_SCOPE";
        /// <summary>
        /// The field prefix is LUZ_ rather than LUA_ and the value is WRONG_MONEY, so a search for
        /// LUA_PARAM_ skips this entry.
        /// </summary>
        public static string LUZ_PARAM_ADD_MONEY_PERCENT = "WRONG_MONEY";

        /// <summary>
        /// A count limit and a reset time for hero attack sounds. The second value spells ATKSOUNT,
        /// and matching depends on that exact text.
        /// </summary>
        public static string LUA_PARAM_HERO_ATTACK_SOUND_MAX_TIMES = "HERO_ATKSOUND_COUNT";
        public static string LUA_PARAM_HERO_ATTACK_SOUND_RESET_TIME = "HERO_ATKSOUNT_TIME";

        public static string LUA_PARAM_BEAR_CONTROLLER_DIS = "BEAR_CONTROL_DISTANCE";//大熊举起得控制距离（米）

        /// <summary>
        /// The value is DEFAULT_MAXFRIENDCOUNT, without the FRIENDS_ segment of the field name.
        /// </summary>
        public static string LUA_PARAM_FRIENDS_DEFAULT_MAXFRIENDSCOUNT = "DEFAULT_MAXFRIENDCOUNT";

        //公告变量
        public static  string LUA_PARAM_NOTICE_START_ID = "NOTICE_STRING_BEGIN";
        /// <summary>
        /// The value ends in _TIME while the field ends in _TIMS.
        /// </summary>
        public static  string LUA_PARAM_DOUBLE_KILL_INTERVAL_TIMS = "DOUBLEKILL_INTERVAL_TIME";

        	//语音控制变量
		public static string LUA_PARAM_STANDVOICE_TIME = "STANDVOICE_TIME";
		public static string LUA_PARAM_MOVEVOICE_TIME = "MOVEVOICE_TIME";
		public static string LUA_PARAM_ANIMLOOP_TIME = "ANIMLOOP_TIME";


        //逃秀结算变量
        public static string LUA_PARAM_VICTORY_KILLHERONUM = "PVE_VICTORY_KILLHERONUM";
        public static string LUA_PARAM_VICTORY_KILLSOLIDERNUM = "PVE_VICTORY_KILLSOLIDERNUM";

        //军团战参数
        public static string LUA_PARAM_INDIRECT_KILL_INTERVAL_TIME = "INDIRECT_KILL_INTERVAL_TIME";
        /// <summary>
        /// For these three fields, the field name adds a trailing _TIME that the value does not
        /// have.
        /// </summary>
        public static string LUA_PARAM_DEADADDTIEN_PERMIN_TIME = "DEADADDTIEN_PERMIN";
        public static string LUA_PARAM_DEADADDTIEN_LOOPTIME_TIME = "DEADADDTIEN_LOOPTIME";
        public static string LUA_PARAM_DEADADDTIEN_STARTTIME_TIME = "DEADADDTIEN_STARTTIME";
        public static string LUA_PARAM_MOVE_ATTACK_ANGLE = "MOVE_ATTACK_ANGLE";
        //多杀
        public static string LUA_PARAM_KILL_SPREE_NUM = "KILL_SPREE_NUM";
        /// <summary>
        /// Like KILL_SPREE_NUM above, each value here is its field name with LUA_PARAM_ removed.
        /// </summary>
        public static string LUA_PARAM_DOMINATING_NUM = "DOMINATING_NUM";
        public static string LUA_PARAM_WICKED_SICK_NUM = "WICKED_SICK_NUM";
        public static string LUA_PARAM_GOD_LIKE_NUM = "GOD_LIKE_NUM";
        public static string LUA_PARAM_HOLY_SHIT_NUM = "HOLY_SHIT_NUM";

        public static string LUA_PARAM_MIN_SCORE_TIANTI = "MIN_SCORE_TIANTI";                              //天梯最低积分

        /// <summary>
        /// Unlike most values here, this one and the next are mixed case, and the stored text keeps
        /// that case.
        /// </summary>
        public static string LUA_PARAM_MAX_INSCRIPTION_PAGE_NUM = "Max_Spell_Page_Num";                     //铭文最大页数

        public static string LUA_PARAM_POWER_NUM_PER_BUY = "Power_Num_Per_Buy";                             //体力最大购买数量

        public static string LUA_PARAM_MAX_SCORE_PVE = "MAX_SCORE_PVE";                                     //PVE最大积分
        public static string LUA_PARAM_MAX_SCORE_1V1 = "MAX_SCORE_1V1";                                     //1v1最大积分
        public static string LUA_PARAM_MAX_SCORE_2V2 = "MAX_SCORE_2V2";                                     //2V2最大积分
        public static string LUA_PARAM_MAX_SCORE_3V3 = "MAX_SCORE_3V3";                                     //3V3最大积分
        public static string LUA_PARAM_MAX_SCORE_PRO = "MAX_SCORE_PRO";                                     //战车最大积分

        //add 铭文技能跳转功能
        public static string LUA_PARAM_JUMP_CHARGE = "Qucik_Jump_Charge";                                   //跳转冲锋
        public static string LUA_PARAM_SERVER_INVISIBLE = "SERVER_INVISIBLE";//匿名
        public static string LUA_PARAM_SERVER_ROLEVISIBLE = "SERVER_ROLEVISIBLE";//英雄等级
        public static string LUA_PARAM_SERVER_LEVELVISIBLE = "SERVER_LEVELVISIBLE";//玩家等级

        public static string LUA_PARAM_CLIENT_DATASAFE = "CLIENT_DATASAFE";//修改保护

        public static string LUA_PARAM_ACTIVATIONCODE = "ACTIVATIONCODE";


        /// <summary>
        /// Two push message slots, each pairing an id name with a time name by the trailing 1 or 2.
        /// </summary>
        public static string LUA_PARAM_PUSHMESSAGEID1 = "PUSHMESSAGEID1";//推送消息id
        public static string LUA_PARAM_PUSHMESSAGEID2 = "PUSHMESSAGEID2";
        public static string LUA_PARAM_PUSHMESSAGETIME1 = "PUSHMESSAGETIME1";//推送时间
        public static string LUA_PARAM_PUSHMESSAGETIME2 = "PUSHMESSAGETIME2";

        public static string LUA_PARAM_MAX_SUPERPOINT = "MAX_SUPERPOINT";//大招冷却的等级

        public static string LUA_PARAM_FLASH_CD = "FLASH_CD";//3V3闪现冷却
        public static string LUA_PARAM_FLASH5V5_CD = "FLASH5V5_CD";//5V5闪现冷却
        public static string LUA_PARAM_FLASH5V5DLD_CD = "FLASH5V5DLD_CD";//大乱斗闪现冷却
        public static string LUA_PARAM_FLASH5V5RELAX_CD = "FLASH5V5RELAX_CD";//休闲模式5v5闪现冷却
        /// <summary>
        /// The field name has no 5V5, but the value is TRANSMISSION5V5_CD.
        /// </summary>
        public static string LUA_PARAM_TRANSMISSION_CD = "TRANSMISSION5V5_CD";//5V5传输冷却
        public static string LUA_PARAM_TRANSMISSIONDLD_CD = "TRANSMISSION5V5DLD_CD";//大乱斗传输冷却
        public static string LUA_PARAM_TRANSMISSIONRELAX_CD = "TRANSMISSION5V5RELAX_CD";//五五休闲传输冷却

        public static string LUA_PARAM_EXPOSETIME = "EXPOSETIME";//3V3视野暴露显示的时间
        public static string LUA_PARAM_EXPOSERATE = "EXPOSERATE";//3V3视野暴露显示的刷新频率

        //自动拉测试
		public static string LUA_PARAM_AUTOLEARNSKILL_TIME = "AUTOLEARNSKILL_TIME";//自动升级技能时间
		public static string LUA_PARAM_AUTOBUYITEM_TIME = "AUTOBUYITEM_TIME";//自动购买装备时间
		public static string LUA_PARAM_AUTOSTART_SONITEM = "AUTOSTART_SONITEM";//自动开始逻辑时间
		public static string LUA_PARAM_NEW_COMER_ATTACK_TYPE = "NEW_COMER_ATTACK_TYPE";//新手引导的攻击模式(1: 技能开启，播放攻击动作 2: 技能开启,不播攻击动作 3be:技能不开启)

		/// <summary>
		/// These four values repeat their field names without LUA_PARAM_, spellings MVOESPEEDLIMIT
		/// and REPAWNTIMEPER included.
		/// </summary>
		public static string LUA_PARAM_MVOESPEEDLIMIT = "MVOESPEEDLIMIT";
		public static string LUA_PARAM_REPAWNTIMEPER = "REPAWNTIMEPER";
		public static string LUA_PARAM_ADDATTACKSPEED = "ADDATTACKSPEED";
		public static string LUA_PARAM_ADDBASEATTACKSPEED = "ADDBASEATTACKSPEED";

        /// <summary>
        /// Object names: the five player points and the map ground share the Dummy_ prefix, while
        /// the bind-object root and UI root use lowercase words joined by underscores.
        /// </summary>
        public static string PLAYER_ROOT_NAME = "Dummy_root";
        public static string PLAYER_FOOT_NAME = "Dummy_foot";
        public static string PLAYER_CENTER_NAME = "Dummy_center";
        public static string PLAYER_HEAD_NAME = "Dummy_head";
        public static string PLAYER_ATTACK_NAME = "Dummy_attack";
        public static string MAP_GROUND_NAME = "Dummy_ground";
        public static string BIND_OBJECT_ROOT_NAME = "bind_objects";
        public static string UI_ROOT_NODE_NAME = "player_ui_root";

        public static string CHASE_OBJECT_NAME = "chaseObject";


        //common资源包
        public static string COMMON_RES_GROUP_NAME = "Common";
        /// <summary>
        /// Two names for adding a role, told apart by the _SC and _FN suffixes.
        /// </summary>
        public static string COMMON_LUA_ADDROLE_SC = "SelectAddRole";
        public static string COMMON_LUA_ADDROLE_FN = "SelectRoleID";

        //! ![代理key]显示HP
        public static string GAME_DELEGATE_HUDTEXT = "OnHUDTextAdd";

        //添加hud跟随
        public static string GAME_DELEGATE_HUDTARGET = "OnAddUIFllowTarget";

        /// <summary>
        /// OnPlayerVisibleChanged, like OnHUDTextAdd and OnAddUIFllowTarget above, is plain text,
        /// so renaming it means changing every place that uses the same string.
        /// </summary>
        public static string GAME_DELEGATE_PLAYER_VISIBLE = "OnPlayerVisibleChanged";

        /// <summary>
        /// Releases nothing, since no instance field is declared here to free.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
