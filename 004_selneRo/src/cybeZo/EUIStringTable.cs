namespace cybeZo
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) named by their number.
    /// </summary>
    public enum EUIStringTable
    {
        UIStringTable_ID_347 = 347,
    }
}
