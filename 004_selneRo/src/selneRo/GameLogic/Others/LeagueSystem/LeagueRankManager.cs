/*
 * Holds league rankings per match ID: the match ranking and the career ranking, plus one corps
 * line per match. Both rankings are fetched with the same message and told apart by the career
 * flag. A request for a list already held skips the server unless forced and raises the matching
 * changed event at once, so callers get the same callback either way. Answers replace the stored
 * list whole, sort it by ascending rank and then raise the event.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>League rankings: a match's ranking, the career ranking and my corps' line.</summary>
    public class LeagueRankManager
    {
        public event Action<int> onMatchRankListChanged;
        public event Action<int> onCareerRankListChanged;
        /// <summary>Told the match and the corps whose line came.</summary>
        public event UnityAction<int, int> corpsRankAction;

        private Dictionary<int, List<LeagueRankInfo>> m_matchRanks = new Dictionary<int, List<LeagueRankInfo>>();
        private Dictionary<int, List<LeagueRankInfo>> m_careerRanks = new Dictionary<int, List<LeagueRankInfo>>();
        /// <summary>
        /// One line per match only: a later corps answer for the same match replaces the earlier
        /// one, whatever its corps.
        /// </summary>
        private Dictionary<int, LeagueRankInfo> m_myRanks = new Dictionary<int, LeagueRankInfo>();

        public List<LeagueRankInfo> GetMatchRankList(int matchID) { return _Get(m_matchRanks, matchID); }
        public List<LeagueRankInfo> GetCareerRankList(int matchID) { return _Get(m_careerRanks, matchID); }

        public LeagueRankInfo GetMyLeagueRankInfo(int matchID)
        {
            LeagueRankInfo info;
            return m_myRanks.TryGetValue(matchID, out info) ? info : null;
        }

        /// <summary>Asks unless the list is held already (bForce asks anyway).</summary>
        public void RequestLeagueRankList(int matchID, bool bForce)
        {
            // On this cached path the event fires during this call, before it returns.
            if (!bForce && m_matchRanks.ContainsKey(matchID))
            {
                if (onMatchRankListChanged != null)
                    onMatchRankListChanged(matchID);
                return;
            }
            _Send(LeagueSystem.MSG_RANK_LIST, matchID, false);
        }

        public void RequestCareerRankList(int matchID, bool bForce)
        {
            if (!bForce && m_careerRanks.ContainsKey(matchID))
            {
                if (onCareerRankListChanged != null)
                    onCareerRankListChanged(matchID);
                return;
            }
            _Send(LeagueSystem.MSG_RANK_LIST, matchID, true);
        }

        public void RequestCorpsRankInfo(int matchID, int corpsID)
        {
            JsonData body = HallRequest.NewBody();
            body["matchID"] = matchID;
            body["corpsID"] = corpsID;
            HallRequest.Send(LeagueSystem.MSG_CORPS_RANK, body);
        }

        public void OnRankList(JsonData data)
        {
            int matchID = HallRequest.GetInt(data, "matchID");
            bool career = HallRequest.GetBool(data, "career");
            List<LeagueRankInfo> list = new List<LeagueRankInfo>();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                list.Add(_Read(matchID, one));
            // Sorted by ascending rank, so ranks 3, 1, 2 become 1, 2, 3; List.Sort is not stable,
            // so lines with equal rank may come out in any order.
            list.Sort((a, b) => a.rank.CompareTo(b.rank));
            // The answer's own career flag decides which table is updated.
            if (career)
            {
                m_careerRanks[matchID] = list;
                if (onCareerRankListChanged != null)
                    onCareerRankListChanged(matchID);
            }
            else
            {
                m_matchRanks[matchID] = list;
                if (onMatchRankListChanged != null)
                    onMatchRankListChanged(matchID);
            }
        }

        public void OnCorpsRank(JsonData data)
        {
            int matchID = HallRequest.GetInt(data, "matchID");
            // The corps line is read from the answer's top level, not from a list.
            LeagueRankInfo info = _Read(matchID, data);
            m_myRanks[matchID] = info;
            if (corpsRankAction != null)
                corpsRankAction(matchID, info.corpsId);
        }

        private static LeagueRankInfo _Read(int matchID, JsonData d)
        {
            LeagueRankInfo info = new LeagueRankInfo();
            info.matchId = matchID;
            info.rank = HallRequest.GetInt(d, "rank");
            info.corpsId = HallRequest.GetInt(d, "corpsID");
            info.serverId = HallRequest.GetInt(d, "serverID");
            info.corpsName = HallRequest.GetString(d, "corpsName");
            info.corpsIcon = HallRequest.GetInt(d, "corpsIcon");
            info.integral = HallRequest.GetInt(d, "integral");
            // The win and lose keys fill victoryCount and failCount.
            info.victoryCount = HallRequest.GetInt(d, "win");
            info.failCount = HallRequest.GetInt(d, "lose");
            return info;
        }

        private static List<LeagueRankInfo> _Get(Dictionary<int, List<LeagueRankInfo>> dict, int matchID)
        {
            List<LeagueRankInfo> list;
            // An unknown match gives a new empty list that is not stored.
            return dict.TryGetValue(matchID, out list) ? list : new List<LeagueRankInfo>();
        }

        private static void _Send(int msg, int matchID, bool career)
        {
            JsonData body = HallRequest.NewBody();
            body["matchID"] = matchID;
            body["career"] = career;
            HallRequest.Send(msg, body);
        }
    }
}
