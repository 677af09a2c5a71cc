namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Team ids with a control meaning: TEST is the id of a client that has no own team (the test
    /// levels), which never sends or saves a player's choices.
    /// </summary>
    public static class ActorControlMode
    {
        public const int TEST = 0;
    }
}
