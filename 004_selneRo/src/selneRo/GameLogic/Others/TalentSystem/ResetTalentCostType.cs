namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>
    /// What a talent reset is paid with.
    /// </summary>
    public enum ResetTalentCostType
    {
        ResetTalentCostChip = 1,
    }
}
