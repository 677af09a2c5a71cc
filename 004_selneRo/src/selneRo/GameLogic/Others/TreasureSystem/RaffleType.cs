namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>
    /// How a treasure draw is made: one draw, many at once, the deep draw or the excavation.
    /// </summary>
    public enum RaffleType
    {
        One = 1,
        Many = 2,
        Depth = 3,
        Excavate = 4,
    }
}
