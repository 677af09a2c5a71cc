using System;
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>A corps: its base information and, once requested, its member list.</summary>
    public class CorpsInfo
    {
        public int corpsID;
        public int serverID;
        public string name = string.Empty;
        public string BJName = string.Empty;
        public string description = string.Empty;
        public int iconID;
        public int level;
        public int rank;
        public int teamScore;
        public int minHonor;
        public int memberNum;
        public int maxMemberNum;
        public int cocaptainNum;
        public int maxCocaptainNum;
        public int ticketCount;
        /// <summary>Server seconds (since ServerTime.minTime) until the corps may publish a league again.</summary>
        public long publisheLeagueEndTime;
        public CorpsDefine.CorpsType type;

        public List<CorpsMemberInfo> memberIList = new List<CorpsMemberInfo>();

        public CorpsMemberInfo GetMemberInfo(int charID)
        {
            return memberIList.Find(m => m.charID == charID);
        }
    }
}
