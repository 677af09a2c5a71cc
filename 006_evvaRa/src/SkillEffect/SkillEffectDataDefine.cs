namespace evvaRa.SkillEffect
{
    public class SkillEffectDataDefine
    {





        /// <summary>
        /// Shared constant value -1; it is not a member of any enum below.
        /// </summary>
        public const int INFINIT = -1;
        /// <summary>
        /// Members are numbered by position from EBET_NONE = 0 up to EBET_60 = 60, so each EBET_nn
        /// name equals its value. Inserting or reordering an entry in that run shifts every later
        /// number. The explicit values from 1000 up are unaffected.
        /// </summary>
        public enum EBuffEffectType
        {
            EBET_NONE,
            EBET_AD,
            EBET_AP,
            EBET_REAL_DAMAGE,
            EBET_PLAYER_ATTRIBUTE,
            EBET_ACTOR_ATTRIBUTE,
            EBET_HALO,
                EBET_DIZZY,//眩晕
 				EBET_TWINE,//定身
 				EBET_UNMOVEABLE,//禁止移动
 				EBET_FREEZE,//冰冻
 				EBET_LETHARGY,//昏睡
 				EBET_TERRIFY,//恐惧
 				EBET_FOSSLIZE,//石化
 				EBET_SILENCE,//沉默
 				EBET_DAMAGE_REFLECT,//伤害反射
 				EBET_DAMAGE_REDUCE,//伤害减免
 				EBET_GOD,//无敌
 				EBET_INVISIBLE,//隐身
 				EBET_ABSORB,//吸收
 				EBET_SKILL_EFFECT,//技能效果
 				EBET_SKILL,//技能
 				EBET_REST_CD_TIME,//重置CD时间
 				EBET_SHIELD,//护盾
 				EBET_IMMUNE,//免疫
 				EBET_SLOW_DOWN,//减速
 				EBET_POISION,//中毒
 				EBET_HEAL,//治愈
 				EBET_FREEZER,//冰封
 				EBET_AVATAR,//头像
 				EBET_UNHEAL,//禁疗
 				EBET_UNDERTAKE_DAMAGE,//承受伤害
 				EBET_KILL,//猎杀
 				EBET_DEATH,//死亡
 				EBET_BLOOD,//吸血
 				EBET_VIGOUR,//活力
 				EBET_BACK,//返场
 				 EBET_TAUNT,//嘲讽
                EBET_MISS,//闪避
				EBET_ADDMONEY,//钱
				EBET_MODIFYSKILL,//技能修改
			    EBET_EFFECTMASKER,//技能效果遮罩
					EBET_EXCHANGE_ATTRIBUTE,//数值交换
                    EBET_GAIN_ATTRIBUTE,//随机属性值增益
					EBET_ATTRIBUTE_HALO,//属性光环
				EBET_SKILLRESET_CDTIME,//技能CD时间重置
				EBET_SKILLSHIELD,//技能冷却时间减少
									EBET_ADDDAMAGE,//伤害增幅
									EBET_MODDAMAGE,//伤害转化
				EBET_STATEEFFECT,//状态光效
                  EBET_ADDBOSSSKILL,//增加BOSS技能
						EBET_CHANGEANIM,//改变角色动作
						
						EBET_CHARFOLLOW,//角色全局buff
						EBET_53,
						EBET_54,
						EBET_55,
						EBET_56,
						EBET_57,
						EBET_58,
						EBET_59,
						EBET_60,


                /// <summary>
                /// Explicit values from here on. They never collide with the 0..60 run, and their
                /// order in the source does not matter.
                /// </summary>
                EBET_ITEMSKILL_FIRE = 1000,				//#<道具技能-点燃>#
                EBET_ITEMSKILL_SHILD = 1001,				//#<道具技能-护盾>#
                EBET_ITEMSKILL_ABSORB = 1002,				//#<道具技能-吸收>#
                EBET_ITEMSKILL_DIANDAO = 1003,				//#<道具技能-电刀>#
                EBET_ITEMSKILL_GUISUO = 1004,				//#<道具技能-瓜娑>#
                EBET_ITEMSKILL_NVYAO = 1005,				//#<道具技能-女妖>#
                EBET_ITEMSKILL_PHYSIC = 1006,				//#<道具技能-物抗>#
                EBET_ITEMSKILL_RECOVERY = 1007,				//#<道具技能-恢复>#
                EBET_ITEMSKILL_NULLSTATE = 1008,			//#<道具技能-空状态>#

                EBET_ZHAOXIN_PASSIVE = 20401,				//#<赵鑫-0被动-猩红印记>#
                EBET_HIGHLAND = 21204,						//#<第11位英雄-天赋-高地>#
                EBET_GAILUN_PASSIVE = 21101,				//#<盖仑-悟性-全局技能冷却>#
                EBET_GAILUN_Q = 21102,						//#<盖仑-变羟-猎杀切换>#
                EBET_YI_DOUBLE_ATTACK = 21201,				//#<易-0被动-二段攻击>#
                EBET_CONCENTRATE = 21401,					//#<阿义-天赋-集中>#
                EBET_KILLBLOOD = 2000111,					//#<罗亚撕裂卡片伤害>#

				EBET_EYU_21603 = 21603,						//#<E予-1力量增幅>#
				EBET_EYU_21604 = 21604,						//#<E予-3手术刀>#
				EBET_TIM_DOWNVALUE = 21703,					//#<减值>#
				EBET_REWEN_PASSIVE = 21801,					//#<丽文-0被动>#
			    EBET_XP_SKILLQ_PASSIVE = 22102,             //#<第14英雄-SKILLQ（回合减益）>

			    EBET_CZ_SKILLW	= 30103,					//#<程实-w归属>#
				EBET_YN_SKILLPASSIVE = 30401,				//#<袁牛-被动>#

				EBET_MGY_SKILLPASSIVE = 30701,				//#<MGY-被动>#

				EBET_DC_SKILLPASSIVE = 40301,				//#<杜楚-被动>#
				EBET_CZ_SKILLPASSIVE = 30101,				//#<程竺-被动>#
				EBET_CES_SKILLPASSIVE = 41001,				//<厉害激动>

				EBET_SWITCHSKILL = 21005,					//<魔法防御盾技能加强>
				EBET_DEADDELAY = 43701,						//<延后死亡>
				EBET_YGSKILLR = 44504,						//<元基大招暂时升级>

        }
        //实时效果 一般是一次性效果，比如一段伤害
        public enum EInstEffectType
        {
            EIET_NONE,
            EIET_AD,
            EIET_AP,
            EIET_REAL_DAMAGE,
            EIET_PLAYER_ATTRIBUTE,
            EIET_ACTOR_ATTRIBUTE,
            EIET_HIT_BACK,//击退 （通过怪物以及角色的动作（如逃跑）实现此buff内容；目前只需要角色受到攻击产生击飞效果；）
            EIET_HIT_FLY,//击飞
            EIET_HIT_DOWN,//击倒
            EIET_TRANS,				//#<变身>#
            EIET_CALL_NPC,//召唤NPC （通过修改NPC出生配置实现）
            EIET_TAUNT,//嘲讽
            EIET_DISPEL,//驱散
            EIET_SPRINT,		//#<突进（冲） >#
            EIET_RELIVE,//复活
            EIET_CATCH,		//#<俘虏>#
            EIET_DAMAGE_SPREAD,//伤害增幅 （通过修改属性实现）
            EIET_DAMAGE_ABSORB,		//#<伤害吸收>#
            EIET_ATTRIBUTE_AGAINST,		//#<属性抗性>#
            EIET_ATTACH_STATE,		//#<挂载状态>#
            EIET_TELEPORT,		//#<瞬移>#
            EIET_HEAL,		//#<治疗>#
            EIET_PERCENT_DAMAGE,		//#<百分比伤害>#
            EIET_SPLASH,	//#<溅射>#  （不会单独出现，需要在所有aoe技能上都统一实现）
            EIET_TAG,		//#<设置标签>#
            EIET_EXCHANGE_POS,	//#<交换位置>#
            EIET_SWITH_HERO,	//#<切换英雄>#
            EIET_AWAKE,		//#<觉醒>#
            EIET_MONEY,		//#<发放钱>#
			EIET_GETHIT,		//阿义d粒子提执行模块
			EIET_MODIFY_SKILLCDTIME,		//被动技能修改CD时间
			EIET_MODIFYSKILL = 32,		//#<技能效果修改器>#
			EIET_SELECTSKILLID,		//#<技能效果模块随机选择skillid>#
			EIET_TRIGGER_TAG_MODIFIER,//#<属性修改器>#
			EIET_TRIGGER_EVENT_HANDLER,//#<伤害替换>#
			EIET_EXCHANGE_ATTRIBUTE,//<数值交换>
			EIET_GAIN_ATTRIBUTE,//<增益属性>
            EIET_OBJECT_CONTROLLER,//物件控制器

            EIET_TOW,   //牵引

            /// <summary>
            /// Explicit values well above the positional range. They do not advance the implicit
            /// counter.
            /// </summary>
            EIET_ROTATE=21103,  // 转向
            EIET_ATTRIBUTE_DAMAGE=21104,//属性加成伤害

            /// <summary>
            /// Pinned to 40 so the positional run continues right after EIET_TOW = 39.
            /// EIET_PERCENT_NEW_DAMAGE is 43 and EIET_44..EIET_50 match their names.
            /// </summary>
            EIET_REQUESTUSESKILL =40,//伤害替换元素选择
			EIET_INVOKELUA=41,
			EIET_MODIFYSKILLICON=42,
            EIET_PERCENT_NEW_DAMAGE,        //#<百分比伤害 固定公式>#
            EIET_44,
			EIET_45,
			EIET_46,
			EIET_47,
			EIET_48,
			EIET_49,
			EIET_50,

			EIET_KILLBLOOD=2000121,					//#<罗亚撕裂卡片伤害>#
			EIET_TELEDAMAGE = 21202,				//#<瞬移伤害>#
			EIET_THINKING = 21203,					//#<第13位英雄-被动-测试-我想一想>#

			EIET_EYUANGER=21601,					//#<e予-0愤怒>#
			EIET_EYUBAOJUN=21602,					//#<e予-1爆军>#
			EIET_HUANGZI_SPRINT=21003,				//#<黄子-0冲刺奔跑>#
			EIET_CALLBACKPET=21004,					//#<呼回宠物>#
        }


		/// <summary>
		/// 产生预视效果时的额外条件（目标覆盖范围发生改变的逻辑）
		/// </summary>
		public enum EEffectExtraCondition
		{
			EffectExtraCondition_None=0,
			EffectExtraCondition_DirOppsite,//施法者朝向反转
			EffectExtraCondition_ClearNEnd,//清空前一个目标覆盖范围并将当前目标覆盖范围设置为最终状态
			EffectExtraCondition_FirstNoInvoke,//第一次进入技能效果不产生预视效果
		}
        /// <summary>
        /// 实时效果触发条件
        /// </summary>
        public enum EInterruptType
        {
            EIT_DAMAGE = 1,
            EIT_DISABLE_HERO,//不可控
            EIT_DIZZY,//眩晕
            EIT_TWINE,//缠绕
            EIT_UNMOVEABLE,//不可移动
            EIT_FREEZE,//冰冻
            EIT_LETHARGY,//昏睡
            EIT_TERRIFY,//恐惧
            EIT_FOSSLIZE,//石化
            EIT_SILENCE,//静默
            EIT_RELIVE,
            EIT_USE_SKILL,//使用技能
            EIT_DEATH,//死亡
            EIT_MOVE,//移动
            EIT_ONHITTARGET,//命中目标
            EIT_ENABLE_HERO,//可被操控
        }

        /// <summary>
        /// 当buff类型为 BUFF_AND 时，产生触发条件时状态
        /// </summary>
        public enum EBuffTriggerMode
        {
            EBTC_NONE,//状态没发生改变 等待...
            EBTC_AND,
            EBTC_OR
        }

        /// <summary>
        /// BUFF附加结束事件
        /// </summary>
        public enum EBuffEndAttachEvent
        {
            EBEAE_NONE,//无事件
        }
        /// <summary>
        /// BUFF结束事件
        /// </summary>
        public enum EBuffEndEvent
        {
            EBEE_NONE,
            EBEE_HOME,									//#<回城>#
        }
        /// <summary>
        /// BUFF混合类型
        /// </summary>
        public enum EBuffBlendType
        {
            EBBT_INDEPEND = 1,
            EBBT_REPLACE,
            EBBT_OVERLAY,
            EBBT_MUTEX,
        }
        /// <summary>
        /// Buff计时器类型
        /// </summary>
        public enum EBuffTimerType
        {
            EBTM_NORMAL = 1,
            EBTM_ONLINE,
        }
        /// <summary>
        /// Buff触发器类型
        /// </summary>
        public enum EBuffTriggerType
        {
            EBTT_ON_AD = 1,
            EBTT_ON_AP,
            EBTT_ON_REAL_DAMAGE,
            EBTT_ON_TOTAL_DAMAGE,
            EBTT_ON_HIT,
            EBTT_ON_MAKE_AD,
            EBTT_ON_MAKE_AP,
            EBTT_ON_MAKE_REAL_DAMAGE,
            EBTT_ON_MAKE_TDAMAGE,
            EBTT_ON_TARGET,
            EBTT_ON_LEVEL_UP,//角色升级
            EBTT_ON_KILL,
            EBTT_ON_CHANGE_HERO,//角色切换英雄
            EBTT_ON_SLEEP_CHANGE,//角色睡眠触发
			EBTT_ON_SPAWN,//角色出生

        }
        /// <summary>
        /// Buff效果的类型
        /// </summary>
        public enum EBuffType
        {
            EBEF_NONE,
            EBEF_ADD,
            ENEF_SUB,
        }

        /// <summary>
        /// 技能效果的作用对象数量类型
        /// </summary>
        public enum EEffectVamNumType
        {
			Effect_VamNumType_Single=0,//单体
			Effect_VamNumType_Area = 1,//范围
			Effect_VamNumType_ConSingle = 2,//循环单体
			Effect_VamNumType_Equip = 3,//装备技能
        }

		/// <summary>
		/// 技能吸血（self技能和装备技能）的条件类型
		/// </summary>
		public enum EEffectVampireType
		{
			Effect_Vampire_None = 0,
			Effect_Vampire_CommonAttack=1,//普通攻击吸血
			Effect_Vampire_SkillAttack=2,//技能吸伤
			Effect_Vampire_AllAttack=3//全部吸血（普通攻击+技能）
		}

        /// <summary>
        /// 实时效果结构
        /// </summary>
        public class AbnormalSource
        {
			public SkillEffectDataDefine.EInstEffectType instEffect = SkillEffectDataDefine.EInstEffectType.EIET_NONE;
			public SkillEffectDataDefine.EBuffEffectType buffEffect = SkillEffectDataDefine.EBuffEffectType.EBET_NONE;
        }

        #region NewBattle
        /// <summary>
        /// Reports whether the bit for type is set in the packed mask src. For example, src = 5
        /// (binary 101) gives true for EIT_DAMAGE (bit 0) and EIT_DIZZY (bit 2), and false for
        /// EIT_DISABLE_HERO (bit 1).
        /// </summary>
        public static bool GetSpecificTriggerType(int src, EInterruptType type)
        {
            int shift = (int)type - 1;
            // A value of 0 or below has no bit, so it always reports false.
            if (shift < 0)
                return false;

            // C# uses only the low 5 bits of an int shift count. A value above 32 would wrap
            // around to a low bit instead of yielding 0.
            int target = 1 << shift;
            return (src & target) == 0 ? false : true;
        }
        #endregion
    }
}
