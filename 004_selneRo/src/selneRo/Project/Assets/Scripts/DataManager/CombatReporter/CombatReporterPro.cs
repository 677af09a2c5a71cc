namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>
    /// Keys of the player's figures in the combat report.
    /// </summary>
    public enum CombatReporterPro
    {
        CombatEndReason = 1001,
        CombatTime = 1002,
        KillHeroNum = 1003,
        KillRivalNum = 1004,
        Stone = 1005,
        TotalMoney = 1006,
        CombatEndSubReason = 1013,
        CorpsScore = 1015,
    }
}
