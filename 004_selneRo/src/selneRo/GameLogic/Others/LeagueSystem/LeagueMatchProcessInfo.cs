using System;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>One stage of a league schedule (round robin, knockout, end).</summary>
    public class LeagueMatchProcessInfo
    {
        public int orderID;
        /// <summary>type as the server numbers it.</summary>
        public int typeValue;
        public DateTime startTime;
        public DateTime endTime;

        public MatchProcessType type
        {
            get { return (MatchProcessType)typeValue; }
            set { typeValue = (int)value; }
        }
    }
}
