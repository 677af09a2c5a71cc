namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// A player's answer to a surrender proposal.
    /// </summary>
    public enum CapitulateVoteResultDefine
    {
        DEFINE_AGREE = 1,
        DEFINE_DISAGREE = 2,
    }
}
