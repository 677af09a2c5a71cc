using System.Collections.Generic;

namespace selneRo.GameLogic.Others.CorpsSystem
{
    /// <summary>One member of a corps as the server lists it.</summary>
    public class CorpsMemberInfo
    {
        public int charID;
        public int serverID;
        public string name = string.Empty;
        public int icon;
        public int headFrameID;
        public int honor;
        public int country;
        public CorpsDefine.MemberState state;
        public CorpsDefine.MemberStatus status;

        /// <summary>League matches this member holds a ticket for.</summary>
        public List<int> ticketList = new List<int>();

        public bool HasTicket(int matchID)
        {
            return ticketList.Contains(matchID);
        }
    }
}
