namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// What a gem page or slot is paid with; Crystal and CurrencyCrystal are one value.
    /// </summary>
    public enum CurrencyType
    {
        Coin = 0,
        Crystal = 1,
        CurrencyCrystal = Crystal,
    }
}
