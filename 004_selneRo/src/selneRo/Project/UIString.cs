namespace selneRo.Project
{
    /// <summary>
    /// Ids of interface texts the update and treasure panels name.
    /// </summary>
    public enum UIString
    {
        STR_37 = 37,
        STR_38 = 38,
        TreasureFreeExcavate = 3101,
        TreasureCoinAD = 3102,
        TreasureDiamondAD = 3103,
        TreasureExcavateMsg = 3104,
        TreasureDepthMsg = 3105,
    }
}
