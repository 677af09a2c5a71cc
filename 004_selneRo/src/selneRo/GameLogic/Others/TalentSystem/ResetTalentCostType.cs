namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>
    /// What a talent reset is paid with.
    /// </summary>
    public enum ResetTalentCostType
    {
        ResetTalentCostMoney = 0,
        ResetTalentCostChip = 1,
    }
}
