namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>
    /// Price kinds of a store item as stored in its price type columns; the lottery price is paid
    /// in lucky stones (the value of UserData.USERDATETYPE.CHAR_LUCKYSTONE).
    /// </summary>
    public enum PriceTypeList
    {
        PriceType_Lottery = 4,
    }
}
