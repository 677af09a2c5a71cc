using UnityEngine;

namespace evvaRa.Skill
{
    /// <summary>
    /// 技能Model 用以表示一个技能内部形式
    /// </summary>
    public class SkillModelDefine
    {
        /// <summary>
        /// 技能释放类型
        /// </summary>
        public enum ESkillReleaseType
        {
            /// <summary>
            /// 无
            /// </summary>
            ESRT_NONE = 0,
            /// <summary>
            /// 瞬时
            /// </summary>
            ESRT_INST = 1,
            /// <summary>
            /// 引导
            /// </summary>
            ESRT_INVOKE = 2,
            /// <summary>
            /// 被动
            /// </summary>
            ESRT_PASITIVE = 3,
            /// <summary>
            /// 召唤
            /// </summary>
            ESRT_CALL = 4,
            /// <summary>
            /// 弹道
            /// </summary>
            ESRT_TUNNEL = 5,
            /// <summary>
            /// 敌人周围
            /// </summary>
            ESRT_AROUNDTARGET = 6,
            /// <summary>
            /// 引导可取消类型
            /// </summary>
            ESRT_CANCANCEL = 7,
            // The spellings the battle buttons use.
            ESRT_NotMove = ESRT_INST, ESRT_NotFinish = ESRT_INVOKE, Invatiable = ESRT_PASITIVE,
            ESRT_NEEDTOUCHMOVING = ESRT_TUNNEL, ClickMove = ESRT_AROUNDTARGET, Toggle = ESRT_CANCANCEL,
        }

        /// <summary>
        /// 技能操作类型  由策划填写 客户端只用作判断
        /// </summary>
        public enum ESkillOperationType
        {
            /// <summary>
            /// 无
            /// </summary>
            ESOP_NONE = 0,
            /// <summary>
            /// 作用于目标
            /// </summary>
            ESOP_TARGET = 1,
            /// <summary>
            /// 瞬间
            /// </summary>
            ESOP_INST = 2,
            /// <summary>
            /// 方向
            /// </summary>
            ESOP_DIR = 3,
            /// <summary>
            /// 区域
            /// </summary>
            ESOP_AREA = 4,
            /// <summary>
            /// 方向型穿透型
            /// </summary>
            ESOP_TUNNELDIR = 5,
            // The spellings the battle buttons and the skill joystick use.
            ESOT_Normal = ESOP_NONE, COMMON_SKILL_TYPE = ESOP_NONE, singletarget = ESOP_TARGET, ON_PRESS = ESOP_TARGET,
            self = ESOP_INST, ON_CLICK = ESOP_INST, pass_direction = ESOP_DIR, ESOT_DIRECT_DIR = ESOP_DIR, ON_DRAG = ESOP_DIR,
            group = ESOP_AREA, ESOT_DIRECT_MOUSE = ESOP_AREA, tunnel_dir = ESOP_TUNNELDIR, ESOT_DIRECT_HIDE = ESOP_TUNNELDIR,
        }

        /// <summary>
        /// 技能作用目标选择类型 鼠标用
        /// </summary>
        public enum ESkillTargetSelectType
        {
            /// <summary>
            /// Values 1 to 4 must stay aligned with ESkillOperationType, because
            /// SkillModel.LoadFromXML casts one to the other.
            /// </summary>
            ESTSP_NONE = 0,
            ESTSP_TARGET,       //目标点
            ESTSP_INST,           //自身位置
            ESTSP_DIR,           //自身方向
            ESTSP_AREA,         //（目标）作用范围
        }

        /// <summary>
        /// 技能生效方式
        /// </summary>
        public enum ESkillShowType
        {
            /// <summary>
            /// 无类型
            /// </summary>
            ESST_NONE = 0,
            /// <summary>
            /// 扇形
            /// </summary>
            ESST_SECTOR,
            /// <summary>
            /// 直线
            /// </summary>
            ESST_RECT,
            /// <summary>
            /// 圆形
            /// </summary>
            ESST_CIRCLE,
            NONE = ESST_NONE, SECTOR = ESST_SECTOR, RECT = ESST_RECT, CIRCLE = ESST_CIRCLE,
        }

        /// <summary>
        /// 技能显示类型
        /// </summary>
        public enum ESkillShowCenterType
        {
            /// <summary>
            /// 无类型
            /// </summary>
            ESSCT_NONE = 0,
            /// <summary>
            /// 以自己为中心进行扩展
            /// </summary>
            ESSCT_SELF = 1,
            /// <summary>
            /// 以目标为中心进行扩展
            /// </summary>
            ESSCT_TARGET,
            /// <summary>
            /// 以地表鼠标位置作为支点进行扩展
            /// </summary>
            ESSCT_MOUSE,
        }

        /// <summary>
        /// 技能类型
        /// </summary>
        public enum ESkillChannelType
        {
            ESKILLTYPE_NONE = 0,
            /// <summary>
            /// 转线技能
            /// </summary>
            ESKILLTYPE_TURNLINE = 1,

            /// <summary>
            /// 超线技能
            /// </summary>
            ESKILLTYPE_OVERLINE = 2,

            // The spellings the channel bar uses.
            CT_None = ESKILLTYPE_NONE, CT_PlusOne = ESKILLTYPE_TURNLINE, CT_SubtractOne = ESKILLTYPE_OVERLINE,
        }

        public enum StateCheckerType
        {
            /// <summary>
            /// Value 0 is the default used by SkillModel when UseStateCheckType is missing.
            /// </summary>
            StateCheckerAllFalse,               //全过才行状态判断
            StateCheckerOneFalse,               //一个过就行状态判断
            /// <summary>
            /// Counts the entries; it is not a real checker type.
            /// </summary>
            StateCheckerMax,
        }

        /// <summary>
        /// 技能类型
        /// </summary>
        public enum ESkillType
        {
            /// <summary>
            /// Values match the numbers stored in the SkillType XML attribute.
            /// </summary>
            NONE = 0,		//无	0
            HERO_SKILL = 1,	//英雄技能	1
            MONSTER_SKILL,	//怪物技能	2
            TOWER_SKILL,	//炮塔技能	3
            CAMP_SKILL,	    //营地技能	4
            BASE_SKILL,		//基地技能	5
            CHEST_SKILL,    //宝箱技能	6  
            ITEM_SKILL,		//道具技能	7
            CHAR_SKILL,     //展示技能 8
        }

        public enum EMSkillCDType
        {
            /// <summary>
            /// Value 0 is the LoadFromXML default for ModifySkillCDType.
            /// </summary>
            MSkill_NormalCD,    //普通技能，收到CD缩短影响
            MSkill_IndependentCD,        //独立技能，不收CD缩短影响
        }
        /// <summary>
        /// 消耗类型
        /// </summary>
        public enum ConsumClassType
        {
            None,			//不消耗
            Attribure,		//属性
            Item			//道具
        }
    }
}
