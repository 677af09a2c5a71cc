namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>Where I am in ban-pick: before, waiting for my turn, on my turn, done.</summary>
    public enum BanSelfState
    {
        PREPARE = 0,
        WAIT = 1,
        OP = 2,
        BANPICK_FINISH = 3,
    }
}
