namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>
    /// Ids of the corps tips in the UI string table (configs/L_*/UIString).
    /// </summary>
    public static class UITipDataCsvManager
    {
        public enum StringIds
        {
            PUBL_ORG_COMPETITION_MESSAGE = 5121,
            PUBL_ORG_COMPETITION_REQUEST = 5122,
        }
    }
}
