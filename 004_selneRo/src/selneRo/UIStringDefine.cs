namespace selneRo
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of the battle shop's sell button.
    /// </summary>
    public static class UIStringDefine
    {
        public const int SellItemInfo = 5131;
        public const int HowMuch = 5132;
    }
}
