namespace selneRo.GameLogic.Others
{
    /// <summary>Kinds of mail.</summary>
    public enum MailType
    {
        MT_Normal = 0,
        MT_TradeSys = 1,
    }
}
