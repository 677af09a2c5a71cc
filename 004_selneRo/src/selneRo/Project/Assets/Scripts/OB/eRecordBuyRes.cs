namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// The server's answer to buying a record.
    /// </summary>
    public enum eRecordBuyRes
    {
        Succeed = 0,
        AlreadyBuy = 1,
        NoEnoughMoney = 2,
        Failed = 3,
    }
}
