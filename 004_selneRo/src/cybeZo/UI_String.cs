namespace cybeZo
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of battle warnings.
    /// </summary>
    public enum UI_String : uint
    {
        STR_ALARM_TIMES = 5171,
    }
}
