namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>
    /// A single dig (Excavate, One) or a deep dig of many at once (Depth, Many).
    /// </summary>
    public enum RaffleType
    {
        Excavate = 1,
        One = Excavate,
        Depth = 2,
        Many = Depth,
    }
}
