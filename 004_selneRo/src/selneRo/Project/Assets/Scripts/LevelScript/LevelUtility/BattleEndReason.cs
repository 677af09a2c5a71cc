namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Why a battle ended other than by a base falling.
    /// </summary>
    public enum BattleEndReason
    {
        Normal = 0,
        QuitBattle = 1,
        Player_Capitulate = 2,
    }
}
