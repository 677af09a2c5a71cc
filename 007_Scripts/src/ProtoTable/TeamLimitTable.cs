namespace ProtoTable
{
    /// <summary>
    /// Team limit table: the game rules a team mode can be played under. The rule values follow the
    /// local team modes (0 to 7), so CombatTeamMode can hold both.
    /// </summary>
    public class TeamLimitTable
    {
        public enum eGameRule
        {
            RULE_WCA = 8,   // 战车模式
            RULE_FPL = 9,   // 闪现模式
            RULE_NEST = 10, // 虚空模式
            RULE_GOLD = 11, // 无尽金币
            RULE_Free = 12, // 参悟
        }
    }
}
