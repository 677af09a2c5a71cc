namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Keys of the combat report values the server sends at the end of a battle.
    /// </summary>
    public enum CombatReportKeyDefine
    {
        CR_WIN_TEAM = 1007,
        CR_DeltaRattingPoint = 1010,
        CR_PLAYER_OFFER_COIN = 1011,
        CR_POWERCOST = 1012,
        CR_IS_QUIT = 1013,
    }
}
