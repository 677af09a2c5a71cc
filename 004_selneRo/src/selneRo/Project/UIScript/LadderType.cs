namespace selneRo.Project.UIScript
{
    /// <summary>Ladder (ranked) states; the panels spell them differently and share the values.</summary>
    public enum LadderType
    {
        NONE = 0, LADDER_NONE = 0, LadderNone = 0,
        DAN = 1, LADDER_GRADE = 1, LadderDuanWei = 1,
        XING = 2, LADDER_LATEGRADE = 2, LadderChallenger = 2,
        ENTER = 3, LadderLian = 3,
        PROMOTION = 4, LADDER_PROMOTION = 4, LadderJinJi = 4,
    }
}
