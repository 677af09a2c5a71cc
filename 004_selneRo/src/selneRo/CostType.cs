namespace selneRo
{
    /// <summary>
    /// What a treasure dig is paid with, by the CostType column of configs/TreasureData;
    /// Crystal and Diamond are one value.
    /// </summary>
    public enum CostType
    {
        Coin = 1,
        Diamond = 2,
        Crystal = Diamond,
    }
}
