namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Whether a watched game or replay is running or paused.
    /// </summary>
    public enum OBGameState
    {
        OB_Play = 0,
        Continue = OB_Play,
        OB_Pause = 1,
        Pause = OB_Pause,
    }
}
