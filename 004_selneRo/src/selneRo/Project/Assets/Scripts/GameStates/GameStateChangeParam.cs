namespace selneRo.Project.Assets.Scripts.GameStates
{
    /// <summary>
    /// Sent with EVENT_GAMESTATE_CHANGE and EVENT_GAMESTATE_CHANGE_END.
    /// </summary>
    public class GameStateChangeParam
    {
        public GameState lastStateType;
        public GameState nextStateType;
    }
}
