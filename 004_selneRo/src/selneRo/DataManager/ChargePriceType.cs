namespace selneRo.DataManager
{
    /// <summary>How a charge item is paid; the panels spell the kinds differently and share the values.</summary>
    public enum ChargePriceType
    {
        RMB = 0, Rmb = 0,
        CASH = 1, DIAMOND = 1, Diamond = 1,
        GOLD = 2, Gold = 2,
        PTPT_FREE = 3, FreePrice = 3,
    }
}
