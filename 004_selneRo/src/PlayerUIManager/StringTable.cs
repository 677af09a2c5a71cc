namespace PlayerUIManager
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of the warnings on the battle end panels.
    /// </summary>
    public enum StringTable
    {
        LadderEndPromot = 5141,
        Arean5v5EndPromot = 5142,
        Arean3v3EndPromot = 5143,
        MettingEndPromot = 5144,
        CapitulateReward = 5145,
        PublicEndPromot = 5146,
    }
}
