/*
 * Holds the achievement ID strings that GameCenter passes to ReportProgress, one per achievement.
 * Most families have four tiers matching the thresholds of one Report_* method; goods has three,
 * and guide, head and firstreward are single-step IDs. The fields are static but not readonly, so
 * code can reassign them at runtime and every later report uses the new value.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterDefine
{
    #region Achievments
    /// <summary>
    /// Sent at 100 by Report_guide; not part of a tier ladder.
    /// </summary>
    public static string a_guide                       = "ACHIEVEMENT_ID_GUIDE";

    /// <summary>
    /// Battle tiers for the thresholds 5, 50, 100 and 300 in Report_battle.
    /// </summary>
    public static string a_battle1                     = "ACHIEVEMENT_ID_BATTLE1";
    public static string a_battle2                     = "ACHIEVEMENT_ID_BATTLE2";
    public static string a_battle3                     = "ACHIEVEMENT_ID_BATTLE3";
    public static string a_battle4                     = "ACHIEVEMENT_ID_BATTLE4";

    /// <summary>
    /// Kill tiers, fed from KillHeroNum through Report_kill.
    /// </summary>
    public static string a_kill1                       = "ACHIEVEMENT_ID_KILL1";
    public static string a_kill2                       = "ACHIEVEMENT_ID_KILL2";
    public static string a_kill3                       = "ACHIEVEMENT_ID_KILL3";
    public static string a_kill4                       = "ACHIEVEMENT_ID_KILL4";

    /// <summary>
    /// Soldier kill tiers, fed from KillSoldierNum through Report_kill_s.
    /// </summary>
    public static string a_kill_s1                     = "ACHIEVEMENT_ID_KILL_S1";
    public static string a_kill_s2                     = "ACHIEVEMENT_ID_KILL_S2";
    public static string a_kill_s3                     = "ACHIEVEMENT_ID_KILL_S3";
    public static string a_kill_s4                     = "ACHIEVEMENT_ID_KILL_S4";

    public static string a_head                        = "ACHIEVEMENT_ID_HEAD";

    public static string a_firstreward                 = "ACHIEVEMENT_ID_FIRSTREWARD";

    public static string a_skin1                       = "ACHIEVEMENT_ID_SKIN1";
    public static string a_skin2                       = "ACHIEVEMENT_ID_SKIN2";
    public static string a_skin3                       = "ACHIEVEMENT_ID_SKIN3";
    public static string a_skin4                       = "ACHIEVEMENT_ID_SKIN4";

    /// <summary>
    /// Only three tiers, for the thresholds 1, 5 and 10 in Report_goods, which counts head border
    /// frames.
    /// </summary>
    public static string a_good1                       = "ACHIEVEMENT_ID_GOOD1";
    public static string a_good2                       = "ACHIEVEMENT_ID_GOOD2";
    public static string a_good3                       = "ACHIEVEMENT_ID_GOOD3";

    public static string a_honor1                      = "ACHIEVEMENT_ID_HONOR1";
    public static string a_honor2                      = "ACHIEVEMENT_ID_HONOR2";
    public static string a_honor3                      = "ACHIEVEMENT_ID_HONOR3";
    public static string a_honor4                      = "ACHIEVEMENT_ID_HONOR4";

    public static string a_hero1                       = "ACHIEVEMENT_ID_HERO1";
    public static string a_hero2                       = "ACHIEVEMENT_ID_HERO2";
    public static string a_hero3                       = "ACHIEVEMENT_ID_HERO3";
    public static string a_hero4                       = "ACHIEVEMENT_ID_HERO4";

    /// <summary>
    /// Gift tiers are fed with the hero star total from Report1.
    /// </summary>
    public static string a_gift1                       = "ACHIEVEMENT_ID_GIFT1";
    public static string a_gift2                       = "ACHIEVEMENT_ID_GIFT2";
    public static string a_gift3                       = "ACHIEVEMENT_ID_GIFT3";
    public static string a_gift4                       = "ACHIEVEMENT_ID_GIFT4";

    public static string a_wintimes1                   = "ACHIEVEMENT_ID_WINTIMES1";
    public static string a_wintimes2                   = "ACHIEVEMENT_ID_WINTIMES2";
    public static string a_wintimes3                   = "ACHIEVEMENT_ID_WINTIMES3";
    public static string a_wintimes4                   = "ACHIEVEMENT_ID_WINTIMES4";
    #endregion
}
