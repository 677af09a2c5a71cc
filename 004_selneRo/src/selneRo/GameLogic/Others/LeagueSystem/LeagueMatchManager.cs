/*
 * Keeps the league match state learned from the server's answers. Request methods only send a
 * HallRequest body, mostly just the match ID through _SendMatch, and store nothing. The On methods
 * take the answers: they create matchDic entries on first sight through _GetOrAdd and merge fields
 * into them with _ReadMatch, so a partial answer leaves earlier values in place. The info-changed
 * listeners are told only by the config answer, player changes go through onMatchPlayersChanged,
 * and corps check, sign-up and invite results go out as UI events. Published corps lists are kept
 * per league and replaced whole on each answer.
 */
using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using selneRo.DataManager.League;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>
    /// League matches: their info and schedules, my corps' sign-up and chosen players, the match
    /// invites, and the corps published for a league; kept from the server's answers.
    /// </summary>
    public class LeagueMatchManager
    {
        /// <summary>Kinds of change told to onMatchPlayersChanged.</summary>
        public const byte PLAYER_ADD = 1;
        public const byte PLAYER_REMOVE = 2;

        /// <summary>
        /// Filled only through _GetOrAdd and never pruned, so matches missing from a later config
        /// answer stay.
        /// </summary>
        public Dictionary<int, LeagueMatchInfo> matchDic = new Dictionary<int, LeagueMatchInfo>();
        public int currentMatchID;
        public event UnityAction<int, byte> onMatchPlayersChanged;
        public event Action<int> onPublishedLeagueCorpsListChanged;

        private UnityAction<int> m_matchInfoChanged;
        /// <summary>
        /// Logo data per match, rebuilt whole for each match in every config answer.
        /// </summary>
        private Dictionary<int, LeagueMatchData> m_matchData = new Dictionary<int, LeagueMatchData>();
        private Dictionary<int, List<CorpsInfo>> m_published = new Dictionary<int, List<CorpsInfo>>();
        /// <summary>
        /// Replaced as a whole list by each config answer.
        /// </summary>
        private List<int> m_warnSignUpTimes = new List<int>();

        public void AddMatchInfoChangedListener(UnityAction<int> l) { m_matchInfoChanged += l; }
        public void RemoveMatchInfoChangedListener(UnityAction<int> l) { m_matchInfoChanged -= l; }

        public LeagueMatchInfo GetMatchInfoByMatchID(int matchID)
        {
            LeagueMatchInfo info;
            return matchDic.TryGetValue(matchID, out info) ? info : null;
        }

        public LeagueMatchData GetMatchData(int matchID)
        {
            LeagueMatchData data;
            return m_matchData.TryGetValue(matchID, out data) ? data : null;
        }

        public int GetMatchLeaderID(int matchID)
        {
            LeagueMatchInfo info = GetMatchInfoByMatchID(matchID);
            return info == null ? 0 : info.leaderID;
        }

        public int[] GetMatchPlayersByMatchID(int matchID)
        {
            LeagueMatchInfo info = GetMatchInfoByMatchID(matchID);
            // An unknown match gives an empty array rather than null.
            return info == null ? new int[0] : info.matchPlayers;
        }

        public bool IsJoinedMatchTeam(int matchID, int charID)
        {
            // charID 0 is never counted as joined, and an unknown match has no players, so both
            // give false.
            return charID != 0 && Array.IndexOf(GetMatchPlayersByMatchID(matchID), charID) >= 0;
        }

        public List<CorpsInfo> GetPublishedLeagueCorpsList(int leagueID)
        {
            List<CorpsInfo> list;
            // An unknown league gives a new empty list that is not stored, so adding to it changes
            // nothing here.
            return m_published.TryGetValue(leagueID, out list) ? list : new List<CorpsInfo>();
        }

        /// <summary>Seconds since 1970 of the sign-up warning at index, 0 when none.</summary>
        public int GetWarnSignUpTime(int index)
        {
            // An index out of range gives 0, the same as no warning.
            return index >= 0 && index < m_warnSignUpTimes.Count ? m_warnSignUpTimes[index] : 0;
        }

        public void RequesLeagueConfigInfo() { HallRequest.Send(LeagueSystem.MSG_LEAGUE_CONFIG, HallRequest.NewBody()); }
        public void RequesCorpsMatchInfo(int matchID) { _SendMatch(LeagueSystem.MSG_CORPS_MATCH_INFO, matchID); }
        public void RequesAppointMatch(int matchID) { _SendMatch(LeagueSystem.MSG_APPOINT_MATCH, matchID); }
        public void RequestCaptainSignUpMatch(int matchID) { _SendMatch(LeagueSystem.MSG_SIGN_UP, matchID); }
        public void RequestMatch(int matchID) { _SendMatch(LeagueSystem.MSG_START_MATCH, matchID); }
        public void RequestMatchPlayers(int matchID) { _SendMatch(LeagueSystem.MSG_MATCH_PLAYERS, matchID); }
        /// <summary>
        /// Each of these sends only the ID under matchID; RequestPublishedLeagueCorpsList also puts
        /// its league ID in that field, and OnPublishedCorps reads it back from there.
        /// </summary>
        public void RequestPublishedLeagueCorpsList(int leagueID) { _SendMatch(LeagueSystem.MSG_PUBLISHED_CORPS, leagueID); }

        /// <summary>Answers a match invite (matchID is the invite's combat type).</summary>
        public void DealInviteMatch(int matchID, bool agree)
        {
            JsonData body = HallRequest.NewBody();
            body["matchID"] = matchID;
            body["agree"] = agree;
            HallRequest.Send(LeagueSystem.MSG_DEAL_INVITE, body);
        }

        public void RequestPublishLeagueCorps(int leagueID, int costType)
        {
            JsonData body = HallRequest.NewBody();
            body["leagueID"] = leagueID;
            body["costType"] = costType;
            HallRequest.Send(LeagueSystem.MSG_PUBLISH_CORPS, body);
        }

        /// <summary>Adds a corps member to the match team (or takes one out).</summary>
        public void SetMatchPlayer(int matchID, bool add, int charID, int serverID)
        {
            JsonData body = HallRequest.NewBody();
            body["matchID"] = matchID;
            body["add"] = add;
            body["charID"] = charID;
            body["serverID"] = serverID;
            HallRequest.Send(LeagueSystem.MSG_SET_MATCH_PLAYER, body);
        }

        public void OnLeagueConfig(JsonData data)
        {
            // Warn times are replaced wholesale before the matches are read.
            m_warnSignUpTimes = HallRequest.GetList(data, "warnSignUpTimes").ConvertAll(j => (int)j);
            foreach (JsonData one in HallRequest.GetList(data, "matches"))
            {
                int matchID = HallRequest.GetInt(one, "matchID");
                LeagueMatchInfo info = _GetOrAdd(matchID);
                // Existing info is merged, so fields absent from this entry keep their earlier
                // values.
                _ReadMatch(info, one);
                // Match data is rebuilt rather than merged, so it holds only matchID and logo.
                LeagueMatchData md = new LeagueMatchData();
                md.matchID = matchID;
                md.logo = HallRequest.GetString(one, "logo");
                m_matchData[matchID] = md;
                // Raised once per match, after both its info and its data are stored.
                _RaiseInfoChanged(matchID);
            }
        }

        /// <summary>My corps' state in a match (its check, players): the match rows and the corps page redraw it. Not
        /// the info-changed listeners, which ask for it again.</summary>
        public void OnCorpsMatchInfo(JsonData data)
        {
            int matchID = HallRequest.GetInt(data, "matchID");
            _ReadMatch(_GetOrAdd(matchID), data);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_Notify_LeagueCheckResult, matchID);
        }

        /// <summary>My corps' sign-up for a match (the appointment) answered: its result (0 signed up) to the sign-up
        /// page, the games page and the match rows.</summary>
        public void OnAppointMatch(JsonData data)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.CORPS_LEAGUE_CHECK_RESULT, HallRequest.GetInt(data, "result"));
        }

        /// <summary>My answer to a match invite answered: whether I am in the match's team.</summary>
        public void OnDealInvite(JsonData data)
        {
            MatchInviteParam param = new MatchInviteParam();
            param.matchID = HallRequest.GetInt(data, "matchID");
            param.isAgreeOrRefuse = HallRequest.GetBool(data, "agree");
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_EVENT_NOTIFY_DEALMATCH_INVITE_RESULT, param);
        }

        /// <summary>The match team's players changed.</summary>
        public void OnMatchPlayers(JsonData data)
        {
            int matchID = HallRequest.GetInt(data, "matchID");
            LeagueMatchInfo info = _GetOrAdd(matchID);
            // leaderID is kept when absent, but the players array is always replaced from the
            // answer's list, even an empty one, whereas _ReadMatch then keeps the old players.
            info.leaderID = HallRequest.GetInt(data, "leaderID", info.leaderID);
            info.matchPlayers = HallRequest.GetList(data, "players").ConvertAll(j => (int)j).ToArray();
            if (onMatchPlayersChanged != null)
                onMatchPlayersChanged(matchID, (byte)HallRequest.GetInt(data, "type", PLAYER_ADD));
        }

        public void OnPublishedCorps(JsonData data)
        {
            // The league ID is read from the matchID field, matching how the request sends it.
            int leagueID = HallRequest.GetInt(data, "matchID");
            List<CorpsInfo> list = new List<CorpsInfo>();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                CorpsInfo corps = new CorpsInfo();
                corps.corpsID = HallRequest.GetInt(one, "corpsID");
                corps.serverID = HallRequest.GetInt(one, "serverID");
                corps.name = HallRequest.GetString(one, "name");
                corps.iconID = HallRequest.GetInt(one, "iconID");
                corps.type = (CorpsDefine.CorpsType)HallRequest.GetInt(one, "type");
                corps.memberNum = HallRequest.GetInt(one, "memberNum");
                corps.maxMemberNum = HallRequest.GetInt(one, "maxMemberNum");
                corps.teamScore = HallRequest.GetInt(one, "teamScore");
                list.Add(corps);
            }
            // Replaces the league's whole list, so corps missing from the answer drop out.
            m_published[leagueID] = list;
            if (onPublishedLeagueCorpsListChanged != null)
                onPublishedLeagueCorpsListChanged(leagueID);
        }

        /// <summary>
        /// New entries start with only matchID set; later answers fill in the rest.
        /// </summary>
        private LeagueMatchInfo _GetOrAdd(int matchID)
        {
            LeagueMatchInfo info;
            if (!matchDic.TryGetValue(matchID, out info))
            {
                info = new LeagueMatchInfo();
                info.matchID = matchID;
                matchDic[matchID] = info;
            }
            return info;
        }

        private static void _ReadMatch(LeagueMatchInfo info, JsonData d)
        {
            // Each read passes the current value as its fallback, so a missing key keeps what was
            // there.
            info.description = HallRequest.GetString(d, "description", info.description);
            info.logoUrl = HallRequest.GetString(d, "logoUrl", info.logoUrl);
            info.matchStateValue = HallRequest.GetInt(d, "state", info.matchStateValue);
            info.curCorpsCheck = HallRequest.GetInt(d, "corpsCheck", info.curCorpsCheck);
            info.leaderID = HallRequest.GetInt(d, "leaderID", info.leaderID);
            // A start time of 0 or less is treated as absent and leaves matchStartTime unchanged;
            // other values are seconds turned into server time.
            long start = HallRequest.GetLong(d, "startTime");
            if (start > 0)
                info.matchStartTime = ServerTime.GetServerTimeFromSeconds(start);
            List<JsonData> players = HallRequest.GetList(d, "players");
            // An empty players list keeps the old team rather than clearing it.
            if (players.Count > 0)
                info.matchPlayers = players.ConvertAll(j => (int)j).ToArray();
            List<JsonData> schedules = HallRequest.GetList(d, "schedules");
            if (schedules.Count > 0)
            {
                // Old schedules are dropped only when new ones arrive; each schedule's processes
                // are added in answer order.
                info.scheduleList.Clear();
                foreach (JsonData s in schedules)
                {
                    LeagueMatchScheduleInfo schedule = new LeagueMatchScheduleInfo();
                    schedule.title = HallRequest.GetString(s, "title");
                    // Unlike the match start, schedule and process times are converted even when
                    // they are 0.
                    schedule.startTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(s, "startTime"));
                    schedule.endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(s, "endTime"));
                    foreach (JsonData p in HallRequest.GetList(s, "process"))
                    {
                        LeagueMatchProcessInfo process = new LeagueMatchProcessInfo();
                        process.orderID = HallRequest.GetInt(p, "orderID");
                        process.typeValue = HallRequest.GetInt(p, "type");
                        process.startTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "startTime"));
                        process.endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(p, "endTime"));
                        schedule.processList.Add(process);
                    }
                    info.scheduleList.Add(schedule);
                }
            }
        }

        private void _RaiseInfoChanged(int matchID)
        {
            if (m_matchInfoChanged != null)
                m_matchInfoChanged(matchID);
        }

        private static void _SendMatch(int msg, int matchID)
        {
            JsonData body = HallRequest.NewBody();
            body["matchID"] = matchID;
            HallRequest.Send(msg, body);
        }
    }
}
