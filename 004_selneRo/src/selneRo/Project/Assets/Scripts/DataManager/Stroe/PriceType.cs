namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>
    /// The two money kinds of a store price, as the values of a store item's price type columns:
    /// hard money is the charged diamond, soft money the gold earned in play.
    /// </summary>
    public static class PriceType
    {
        public const UserData.USERDATETYPE PriceTypeHardMoney = UserData.USERDATETYPE.DIAMOND;
        public const UserData.USERDATETYPE PriceTypeSoftMoney = UserData.USERDATETYPE.GOLD;
    }
}
