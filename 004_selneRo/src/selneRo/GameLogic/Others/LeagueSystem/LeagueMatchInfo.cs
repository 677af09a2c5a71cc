using System;
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>
    /// A league match: its state and schedules, my corps' sign-up check (curCorpsCheck 0 none,
    /// 1 signed, 2 checked) and my corps' chosen players (0 for an empty place).
    /// </summary>
    public class LeagueMatchInfo
    {
        public int matchID;
        public string description = string.Empty;
        public string logoUrl = string.Empty;
        /// <summary>matchState as the server numbers it.</summary>
        public int matchStateValue;
        public DateTime matchStartTime;
        public int curCorpsCheck;
        public int leaderID;
        public int[] matchPlayers = new int[0];
        public List<LeagueMatchScheduleInfo> scheduleList = new List<LeagueMatchScheduleInfo>();

        /// <summary>The schedule running at the time, or null.</summary>
        public LeagueMatchScheduleInfo GetScheduleInfoByDataTime(DateTime time)
        {
            return scheduleList.Find(s => s.startTime <= time && time <= s.endTime);
        }

        public MatchState matchState
        {
            get { return (MatchState)matchStateValue; }
            set { matchStateValue = (int)value; }
        }
    }
}
