/*
 * One corps' line in a ranking, as LeagueRankManager reads it from an answer.
 */
namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>A corps' line in a league ranking.</summary>
    public class LeagueRankInfo
    {
        public int matchId;
        public int rank;
        public int corpsId;
        public int serverId;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string corpsName = string.Empty;
        public int corpsIcon;
        public int integral;
        public int victoryCount;
        public int failCount;
    }
}
