namespace selneRo.DataManager.UIString
{
    /// <summary>
    /// Ids of the interface texts of the common buttons.
    /// </summary>
    public enum UI_ID
    {
        UOK = 5,
        UCANCEL = 6,
    }
}
