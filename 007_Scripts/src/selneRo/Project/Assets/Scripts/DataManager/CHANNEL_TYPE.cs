/* 渠道类型枚举定义 */
namespace selneRo.Project.Assets.Scripts.DataManager
{
    // 渠道类型值，与服务器「gamedb/config/channel.php」中得枚举类型中的值保持一致
    public enum CHANNEL_TYPE
    {
        /// <summary>
        /// Numbering starts at 1000, not zero, so an unset CHANNEL_TYPE, whose value is 0, matches
        /// no member.
        /// </summary>
        CHANNEL_TYPE_NONE = 1000,
        CHANNEL_TYPE_LY = 1001,
        CHANNEL_TYPE_TBT = 1002,
        CHANNEL_TYPE_KY = 1003,
        CHANNEL_TYPE_ITOOLS = 1004,     // itools
        CHANNEL_TYPE_PP = 1005,
        CHANNEL_TYPE_I4 = 1006,         // i4
        CHANNEL_TYPE_91 = 1007,         // 91

        /// <summary>
        /// The value 1011 is left out of this group, so casting 1011 to CHANNEL_TYPE gives an
        /// unnamed value.
        /// </summary>
        CHANNEL_TYPE_HM = 1008,
        CHANNEL_TYPE_GAEA = 1009,       // 盖亚
        CHANNEL_TYPE_GAEA_YY = 1010,    // YY盖亚
        CHANNEL_TYPE_GAEA_EN = 1012,    // 盖亚国际版

        /// <summary>
        /// The Android channels take the 1100 block; 1108 through 1119 are unassigned before YYB at
        /// 1120.
        /// </summary>
        CHANNEL_TYPE_ANDROID_UC = 1101,         // UC
        CHANNEL_TYPE_ANDROID_QH360 = 1102,      // 奇虎360
        CHANNEL_TYPE_ANDROID_BD = 1103,         // 百度多酷
        CHANNEL_TYPE_ANDROID_XM = 1104,         // 小米
        CHANNEL_TYPE_ANDROID_WDJ = 1105,        // 豌豆荚
        CHANNEL_TYPE_ANDROID_LY = 1106,

        CHANNEL_TYPE_ANDROID_4399 = 1107,         //4399
        CHANNEL_TYPE_ANDROID_YYB = 1120,        // 应用宝
    }
}
