/*
 * Wires the league server messages to their handlers. The constructor registers each reply id with
 * HallRequest against the match manager, the rank manager or the ticket data, and Dispose removes
 * exactly the same pairs, so both lists must change together. The sub-objects are created by field
 * initializers, which run before the constructor body, so every delegate it registers already has
 * a target. Ticket state lives only in LeagueUserData and is replaced whole on each ticket
 * message. The notice lookup asks a Lua script on every call and caches nothing.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using cybeZo.Unilua;
using LitJson;
using UnityEngine;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    /// <summary>Leagues (corps tournaments): matches, rankings, my tickets and the notice Lua table.</summary>
    public class LeagueSystem : TSingleton<LeagueSystem>, IDisposable
    {
        public const int MSG_LEAGUE_CONFIG = 7101;
        public const int MSG_CORPS_MATCH_INFO = 7102;
        public const int MSG_APPOINT_MATCH = 7103;
        public const int MSG_SIGN_UP = 7104;
        public const int MSG_START_MATCH = 7105;
        public const int MSG_MATCH_PLAYERS = 7106;
        public const int MSG_PUBLISHED_CORPS = 7107;
        public const int MSG_DEAL_INVITE = 7108;
        public const int MSG_PUBLISH_CORPS = 7109;
        public const int MSG_SET_MATCH_PLAYER = 7110;
        public const int MSG_RANK_LIST = 7111;
        public const int MSG_CORPS_RANK = 7112;
        public const int MSG_TICKETS = 7113;

        /// <summary>My league tickets.</summary>
        public class LeagueUserData
        {
            /// <summary>
            /// OnTickets replaces this list rather than clearing it, so a reference taken earlier
            /// keeps the old ids.
            /// </summary>
            public List<int> tickets = new List<int>();
            public event Action onTicketListChanged;

            /// <summary>
            /// Searches the list held now, one item at a time; it is false for every match until
            /// the first ticket message arrives, since the list starts empty.
            /// </summary>
            public bool HasTicket(int matchID)
            {
                return tickets.Contains(matchID);
            }

            public void OnTickets(JsonData data)
            {
                // ConvertAll builds a fresh list from the server's "list" array, reading each
                // element by an explicit int cast. The event fires after the swap, so listeners
                // read the new ids. An empty array gives an empty list and still raises the event.
                tickets = HallRequest.GetList(data, "list").ConvertAll(j => (int)j);
                if (onTicketListChanged != null)
                    onTicketListChanged();
            }
        }

        /// <summary>League numbers from the Lua script "League/LeagueParam".</summary>
        public class LeagueLuaMgr
        {
            private const string m_PathluaFile = "League/LeagueParam";
            private const string m_luaFun = "GetLeagueNoticeByChannel";

            /// <summary>The UI string id of the match's notice for the channel, 0 when none.</summary>
            public int GetLeagueNoticeByChannel(int matchID, int channel)
            {
                // The Lua state is looked up on every call. When the package is missing, the error
                // is logged and 0 is returned, which callers cannot tell apart from "no notice".
                selneRoLuaMgr luaG = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
                if (luaG == null)
                {
                    Debug.LogError("not found luafile:" + m_PathluaFile);
                    return 0;
                }
                int result = 0;
                // Any exception from the Lua calls is caught and logged. result then stays 0
                // unless ToInteger had already run before the throw.
                try
                {
                    luaG.GetGlobal(m_luaFun);
                    luaG.PushParam(new object[] { matchID, channel });
                    result = luaG.ToInteger(1);
                    luaG.Pop(0);
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, m_luaFun, e));
                }
                return result;
            }
        }

        public LeagueMatchManager matchMgr = new LeagueMatchManager();
        public LeagueRankManager leagueRankMgr = new LeagueRankManager();
        public LeagueUserData userDate = new LeagueUserData();
        public LeagueLuaMgr luaMgr = new LeagueLuaMgr();

        public LeagueSystem()
        {
            // Each handler is a method group bound to its sub-object. Dispose must pass the same
            // message id and the same object's method, because C# delegates compare equal only
            // when both target and method match.
            HallRequest.Listen(MSG_LEAGUE_CONFIG, matchMgr.OnLeagueConfig);
            HallRequest.Listen(MSG_CORPS_MATCH_INFO, matchMgr.OnCorpsMatchInfo);
            HallRequest.Listen(MSG_APPOINT_MATCH, matchMgr.OnAppointMatch);
            HallRequest.Listen(MSG_DEAL_INVITE, matchMgr.OnDealInvite);
            HallRequest.Listen(MSG_MATCH_PLAYERS, matchMgr.OnMatchPlayers);
            HallRequest.Listen(MSG_PUBLISHED_CORPS, matchMgr.OnPublishedCorps);
            HallRequest.Listen(MSG_RANK_LIST, leagueRankMgr.OnRankList);
            HallRequest.Listen(MSG_CORPS_RANK, leagueRankMgr.OnCorpsRank);
            HallRequest.Listen(MSG_TICKETS, userDate.OnTickets);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_LEAGUE_CONFIG, matchMgr.OnLeagueConfig);
            HallRequest.Unlisten(MSG_CORPS_MATCH_INFO, matchMgr.OnCorpsMatchInfo);
            HallRequest.Unlisten(MSG_APPOINT_MATCH, matchMgr.OnAppointMatch);
            HallRequest.Unlisten(MSG_DEAL_INVITE, matchMgr.OnDealInvite);
            HallRequest.Unlisten(MSG_MATCH_PLAYERS, matchMgr.OnMatchPlayers);
            HallRequest.Unlisten(MSG_PUBLISHED_CORPS, matchMgr.OnPublishedCorps);
            HallRequest.Unlisten(MSG_RANK_LIST, leagueRankMgr.OnRankList);
            HallRequest.Unlisten(MSG_CORPS_RANK, leagueRankMgr.OnCorpsRank);
            HallRequest.Unlisten(MSG_TICKETS, userDate.OnTickets);
        }
    }
}
