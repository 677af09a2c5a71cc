namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>Money kinds a gem page slot (or a gem page) is paid with; two spellings share a value.</summary>
    public enum CurrencyType
    {
        Coin = 0,
        Crystal = 1, CurrencyCrystal = 1,
    }
}
