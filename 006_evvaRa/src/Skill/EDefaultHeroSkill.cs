using cybeZo.Helper;

namespace evvaRa.Skill
{
    /// <summary>
    /// 默认技能类型
    /// </summary>
    public enum EDefaultHeroSkill
    {
        // 起始常量
        BEGIN = 1000,

        /// <summary>
        /// 切换状态
        /// </summary> 
        SWITCH = 1001,

        /// <summary>
        /// 睡眠状态
        /// </summary> 
        SLEEP = 1002,

        /// <summary>
        /// 苏醒状态
        /// </summary> 
        AWAKE = 1003,

        /// <summary>
        /// 前闪
        /// </summary> 
        FORWARD = 1005,

        /// <summary>
        /// 后闪
        /// </summary> 
        BACKWARD = 1006,

        // 结束常量
        END = 10000
    }
}
