namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>Phase of ban-pick; the panels spell the phases differently and share the values.</summary>
    public enum BanGlobalState
    {
        None = 0,
        InBan = 1, BanState = 1, SelectingBan = 1,
        InSelect = 2, SelectState = 2, SelectingHero = 2, Selecting = 2,
        Finish = 3, FinishSelect = 3,
    }
}
