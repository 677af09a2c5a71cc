using System;
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>A schedule of a league match and its stages.</summary>
    public class LeagueMatchScheduleInfo
    {
        public string title = string.Empty;
        public DateTime startTime;
        public DateTime endTime;
        public List<LeagueMatchProcessInfo> processList = new List<LeagueMatchProcessInfo>();

        /// <summary>The stage running at the time, or null.</summary>
        public LeagueMatchProcessInfo GetProcessInfoByDateTime(DateTime time)
        {
            return processList.Find(p => p.startTime <= time && time <= p.endTime);
        }

        public LeagueMatchProcessInfo GetProcessInfoByOrderID(int orderID)
        {
            return processList.Find(p => p.orderID == orderID);
        }
    }
}
