namespace ProtoTable
{
    /// <summary>
    /// The UI string table: EIndex names the ids (configs/L_*/UIString) of the share panels' texts.
    /// </summary>
    public class UIStringInfoTable
    {
        public enum EIndex
        {
            ShareDesc = 5151,
            SaveSucceed = 5152,
            LuckyShare = 5153,
            StoreCoupon = 5154,
            LuckyPlayer = 5155,
            Day = 5156,
        }
    }
}
