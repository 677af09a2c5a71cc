namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>
    /// The store's two money kinds as a store item's price type columns hold them: hard money is
    /// the paid diamonds (USER_CREDIT), soft money the gold (USER_GOLD).
    /// </summary>
    public static class PriceType
    {
        public const UserData.USERDATETYPE PriceTypeHardMoney = UserData.USERDATETYPE.USER_CREDIT;
        public const UserData.USERDATETYPE PriceTypeSoftMoney = UserData.USERDATETYPE.USER_GOLD;
    }
}
