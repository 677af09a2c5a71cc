namespace ProtoTable
{
    /// <summary>
    /// The interface string table, as the lucky package share names its rows: EIndex holds the
    /// ids (rows of configs/&lt;language&gt;/UIString) that UIStringHelper.GetUIStringInfo reads.
    /// </summary>
    public class UIStringInfoTable
    {
        public static class EIndex
        {
            public const int ShareDesc = 3231;
            public const int SaveSucceed = 3232;
            public const int LuckyShare = 3233;
            public const int StoreCoupon = 3234;
        }
    }
}
