namespace selneRo.GameLogic.Others.PowerSystem
{
    /// <summary>What a stamina price is for.</summary>
    public enum BuyPowerCostType
    {
        BuyPower = 0,
    }
}
