namespace selneRo.DataManager.UIString
{
    /// <summary>
    /// Ids of general interface strings (rows of configs/&lt;language&gt;/UIString) that code asks for
    /// by name.
    /// </summary>
    public enum GeneralStringEnum
    {
        EquipDesc = 3235,
    }
}
