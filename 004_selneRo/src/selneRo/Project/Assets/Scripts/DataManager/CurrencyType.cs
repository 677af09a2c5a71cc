namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Money kinds a gem page slot (or a gem page) is paid with; two spellings share a value. The
    /// values are those of UserData.USERDATETYPE, which a slot's money type is read as and cast to.
    /// </summary>
    public enum CurrencyType
    {
        Coin = (int)UserData.USERDATETYPE.GOLD,
        Crystal = (int)UserData.USERDATETYPE.CRYSTAL, CurrencyCrystal = Crystal,
    }
}
