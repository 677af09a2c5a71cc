namespace PlayerUIManager
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of common tips.
    /// </summary>
    public enum ECommonTipsId
    {
        RECONNECT_ERROR = 419,
    }
}
