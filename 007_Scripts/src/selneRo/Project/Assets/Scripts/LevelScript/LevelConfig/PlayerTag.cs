namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Player1 is 0 and Player10 is 9, ten slots in all. Reordering changes the stored numbers.
    /// </summary>
    public enum PlayerTag
    {
        Player1,
        Player2,
        Player3,
        Player4,
        Player5,
        Player6,
        Player7,
        Player8,
        Player9,
        Player10,
        // The number of slots, and the names the observer panels give the first player of each team.
        ePlayerMax,
        PlayerTagMax = ePlayerMax,
        PlayerTagSelf = Player1,
        PlayerTagOB1 = Player2,
    }
}
