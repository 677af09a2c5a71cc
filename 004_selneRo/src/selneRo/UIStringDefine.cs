namespace selneRo
{
    /// <summary>
    /// Ids of interface texts (configs/L_*/UIString) that panels name rather than number.
    /// </summary>
    public static class UIStringDefine
    {
        public const int SellItemInfo = 5201;
        public const int HowMuch = 5202;
    }
}
