namespace engine.helper
{
    /// <summary>
    /// State of the game's main loop that outlives the panels.
    /// </summary>
    public static class GameLogicMain
    {
        /// <summary>
        /// Set when the player chose to leave the game, just before Application.Quit.
        /// </summary>
        public static bool Quited = false;
    }
}
