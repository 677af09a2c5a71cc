namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// The outcome of a battle for the local player as the combat report gives it (key 1007).
    /// </summary>
    public enum Combat_Result
    {
        Lose = 0,
        Lost = Lose,
        COMBAT_LOSE = Lose,
        Combat_Result_Failure = Lose,
        CR_FAIL = Lose,
        Win = 1,
        WIN_COMBAT = Win,
        COMBAT_WIN = Win,
        Combat_Result_Success = Win,
        CR_OK = Win,
    }
}
