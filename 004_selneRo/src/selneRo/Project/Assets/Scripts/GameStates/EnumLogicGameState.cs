namespace selneRo.Project.Assets.Scripts.GameStates
{
    /// <summary>
    /// Logic-side names of screen states; each value is the GameState it is cast to.
    /// </summary>
    public enum EnumLogicGameState
    {
        PUBLISH_LEAGUECORPS = GameState.league,
    }
}
