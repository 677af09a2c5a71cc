namespace cybeZo
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of general texts.
    /// </summary>
    public enum GeneralStringEnum
    {
        EquipDesc = 5161,
    }
}
