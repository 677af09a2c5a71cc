namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// Ids of the battle end's warning texts in the interface string table (configs/L_*/UIString).
    /// </summary>
    public enum StringTable
    {
        LadderEndPromot = 5211,
        Arean5v5EndPromot = 5212,
        Arean3v3EndPromot = 5213,
        MettingEndPromot = 5214,
        CapitulateReward = 5215,
        PublicEndPromot = 5216,
    }
}
