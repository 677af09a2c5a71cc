namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// State of the game logic as a whole: Quited is set once the player has left the running game.
    /// </summary>
    public static class GameLogicMain
    {
        public static bool Quited = false;
    }
}
