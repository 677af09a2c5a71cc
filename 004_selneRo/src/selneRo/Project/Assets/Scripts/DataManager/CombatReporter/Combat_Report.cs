namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>
    /// Keys of the figures a god-mode battle reports.
    /// </summary>
    public enum Combat_Report
    {
        UIgetmarkResult = 1007,
        UIGetHonor = 1010,
        UIAttackNum = 1020,
        UIDefenseNnum = 1021,
        UIGetGodPower = 1022,
        UIGetGodStone = 1023,
        UIcostTime = 1024,
    }
}
