namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// Sent when an observed game is paused or continued: the OBGameState value and, on continue,
    /// the countdown in seconds before play resumes.
    /// </summary>
    public class GameStateParam
    {
        public int gameState;
        public int playTime;
    }
}
