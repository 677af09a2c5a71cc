namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// Interface strings named by their id in the string table (configs/L_*/UIString).
    /// </summary>
    public enum EUIStringTable
    {
        /// <summary>The name shown for a computer-played hero in a tutorial match.</summary>
        UIStringTable_ID_347 = 347,
    }
}
