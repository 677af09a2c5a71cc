namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>
    /// What a treasure draw is paid with.
    /// </summary>
    public enum CostType
    {
        Coin = 1,
        Diamond = 2,
        Crystal = 3,
    }
}
