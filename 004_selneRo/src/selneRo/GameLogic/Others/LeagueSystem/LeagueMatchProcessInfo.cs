using System;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>One stage of a league schedule (round robin, knockout, end).</summary>
    public class LeagueMatchProcessInfo
    {
        public int orderID;
        public MatchProcessType type;
        public DateTime startTime;
        public DateTime endTime;
    }
}
