/*
 * Keys of CharBattleInfo's statistics dictionary, and the first argument its change callbacks
 * receive.
 */
namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>Which battle statistic changed.</summary>
    public enum CharBattleInfoType
    {
        TotalTimes = 0,
        WinTimes = 1,
        KillHeroNum = 2,
        KillSoldierNum = 3,
        GameTime = 4,
    }
}
