namespace selneRo
{
    /// <summary>
    /// What a talent reset is paid with (sent as costType with the reset request).
    /// </summary>
    public enum ResetTalentCostType
    {
        ResetTalentCostChip = 0,
    }
}
