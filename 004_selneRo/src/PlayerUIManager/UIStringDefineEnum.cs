namespace PlayerUIManager
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) named by their number.
    /// </summary>
    public enum UIStringDefineEnum
    {
        enum_ID_42 = 42,
        enum_ID_64 = 64,
    }
}
