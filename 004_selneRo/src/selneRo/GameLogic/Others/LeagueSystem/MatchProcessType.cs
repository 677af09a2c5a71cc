namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>
    /// The stage a league match is in.
    /// </summary>
    public enum MatchProcessType
    {
        RoundRobin = 0,
        KnockoutStage = 1,
        End = 2,
    }
}
