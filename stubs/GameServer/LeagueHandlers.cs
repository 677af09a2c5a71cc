// Stand-in for the game's servers, which are not in the repo: the game server's leagues (corps tournaments).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Leagues (7101-7113). Seed section "league" (shared): warnSignUpTimes, matches {matchID, logo, description,
    /// logoUrl, state, startTime, schedules, places: a team's size}, entries (each corps' sign-up per match: {corpsID,
    /// matchID, corpsCheck, leaderID, players[]: the team's places, 0 an empty one}), published (leagueID → corps ids),
    /// ranks and careerRanks (matchID → {corpsID, serverID, integral, win, lose}), publishCost (gold by costType), and
    /// each account's "leagueTickets" (7113 at login). My corps is the one of the "corps" section that lists me among
    /// its members. A member's sign-up (7104) marks my corps signed (corpsCheck 1), the captain's appointment (7103, answered with its result) checked (2) with him as
    /// leader and first player; the match's info (7102) then goes to the members, as the team's players (7106) do when
    /// the captain sets them (7110) or a member answers the match's invite (7108, answered). The leader of a checked
    /// team invites to it (6002, the invite notice) the members on line at his appointment and a member who joins the
    /// corps later. The start (7105) makes two corps' teams of the match a match ("matchModes").
    /// </summary>
    public class LeagueHandlers : IHandlers
    {
        /// <summary>A corps' team waiting for a rival in a match: its players' game sessions.</summary>
        private class Waiting
        {
            public int CorpsID;
            public int MatchID;
            public List<Session> Team;
        }

        private const int MSG_INVITE_NOTIFY = 6002;
        /// <summary>The invite's map and team modes (CombatMapMode.CareerPVE, CombatTeamMode.Stage1: a league stage's
        /// invite, which the client answers to the league; a corps team's, CORPS_TEAM, joins the corps room).</summary>
        private const int INVITE_MAP_MODE = 1;
        private const int INVITE_TEAM_MODE = 1012;

        private readonly List<Waiting> m_waiting = new List<Waiting>();

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7101, _OnConfig);
            server.Handlers.On(ServerKind.Game, 7102, (s, b) => s.Send(7102, _MatchInfo(s, OwnState.Int(b, "matchID"))));
            server.Handlers.On(ServerKind.Game, 7103, (s, b) => _OnSignUp(s, b, 2));
            server.Handlers.On(ServerKind.Game, 7104, (s, b) => _OnSignUp(s, b, 1));
            server.Handlers.On(ServerKind.Game, 7105, _OnStartMatch);
            server.Handlers.On(ServerKind.Game, 7106, (s, b) => s.Send(7106, _Players(s, OwnState.Int(b, "matchID"), 1)));
            server.Handlers.On(ServerKind.Game, 7107, _OnPublishedCorps);
            server.Handlers.On(ServerKind.Game, 7108, _OnDealInvite);
            server.Handlers.On(ServerKind.Game, 7109, _OnPublishCorps);
            server.Handlers.On(ServerKind.Game, 7110, (s, b) => _SetPlayer(s, OwnState.Int(b, "matchID"), OwnState.Int(b, "charID"), OwnState.Bool(b, "add")));
            server.Handlers.On(ServerKind.Game, 7111, _OnRankList);
            server.Handlers.On(ServerKind.Game, 7112, _OnCorpsRank);
            server.Handlers.OnClosed(s => m_waiting.RemoveAll(w => w.Team.Contains(s)));
            server.Handlers.OnGameLogin(s => s.Send(7113, OwnState.Obj("list", OwnState.List(OwnState.Own(s, "leagueTickets"), "list"))));
        }

        /// <summary>
        /// {}: {warnSignUpTimes[], matches[]: each match's info for my corps, with its logo}.
        /// </summary>
        private static void _OnConfig(Session session, JsonData body)
        {
            JsonData league = _League(session);
            JsonData matches = World.NewArray();
            foreach (JsonData match in OwnState.List(league, "matches"))
            {
                JsonData info = _MatchInfo(session, OwnState.Int(match, "matchID"));
                info["logo"] = OwnState.Str(match, "logo");
                matches.Add(info);
            }
            session.Send(7101, OwnState.Obj("warnSignUpTimes", OwnState.List(league, "warnSignUpTimes"), "matches", matches));
        }

        /// <summary>
        /// The match's info with my corps' sign-up (corpsCheck, leaderID, players).
        /// </summary>
        private static JsonData _MatchInfo(Session session, int matchID)
        {
            JsonData info = OwnState.Obj("matchID", matchID);
            JsonData match = OwnState.Find(OwnState.List(_League(session), "matches"), "matchID", matchID);
            if (match != null)
            {
                foreach (string key in new[] { "description", "logoUrl", "state", "startTime", "schedules" })
                {
                    if (match.ContainsKey(key)) info[key] = match[key];
                }
            }
            JsonData entry = _Entry(session, matchID, false);
            info["corpsCheck"] = OwnState.Int(entry, "corpsCheck");
            info["leaderID"] = OwnState.Int(entry, "leaderID");
            info["players"] = entry == null ? _Places(session, matchID) : OwnState.List(entry, "players");
            return info;
        }

        /// <summary>
        /// {matchID}: my corps' sign-up goes to the given check; the members are told the match's info. The captain's
        /// appointment (check 2) is answered {matchID, result}: 0 (also when my corps is checked already), or 1 when I am
        /// in no corps or a plain member; he leads the team, its first player, and invites the other members on line.
        /// </summary>
        private static void _OnSignUp(Session session, JsonData body, int check)
        {
            if (session.Account == null)
            {
                return;
            }
            int matchID = OwnState.Int(body, "matchID");
            JsonData entry = check == 2 && _Status(session) == 0 ? null : _Entry(session, matchID, true);
            if (check == 2)
            {
                session.Send(7103, OwnState.Obj("matchID", matchID, "result", entry == null ? 1 : 0));
            }
            if (entry == null || OwnState.Int(entry, "corpsCheck") >= check)
            {
                return;
            }
            entry["corpsCheck"] = check;
            if (check == 2)
            {
                entry["leaderID"] = session.Account.CharId;
                entry["players"] = _Places(session, matchID);
                entry["players"][0] = session.Account.CharId;
            }
            foreach (Session member in _MemberSessions(session))
            {
                member.Send(7102, _MatchInfo(member, matchID));
                if (check == 2 && member.Account.CharId != session.Account.CharId) Invite(member);
            }
        }

        /// <summary>
        /// The leaders of my corps' checked teams that I am not in invite me (6002: the leader's card, my corps as the
        /// team, the match as the combat type).
        /// </summary>
        public static void Invite(Session member)
        {
            JsonData corps = member.Account == null ? null : _MyCorps(member);
            if (corps == null)
            {
                return;
            }
            foreach (JsonData entry in OwnState.List(_League(member), "entries"))
            {
                int leaderID = OwnState.Int(entry, "leaderID");
                JsonData leader = HallPlayers.Card(member.Server.World, leaderID);
                if (OwnState.Int(entry, "corpsID") != OwnState.Int(corps, "corpsID") || OwnState.Int(entry, "corpsCheck") != 2 || leader == null
                    || leaderID == member.Account.CharId || OwnState.Ints(entry, "players").Contains(member.Account.CharId))
                {
                    continue;
                }
                member.Send(MSG_INVITE_NOTIFY, OwnState.Obj("charId", leaderID, "name", OwnState.Str(leader, "name"), "icon", OwnState.Int(leader, "icon"),
                    "headFrame", OwnState.Int(leader, "headFrame"), "honor", OwnState.Int(leader, "honor"), "teamID", OwnState.Int(corps, "corpsID"),
                    "combatType", OwnState.Int(entry, "matchID"), "teamMode", INVITE_TEAM_MODE, "mapMode", INVITE_MAP_MODE));
            }
        }

        /// <summary>
        /// {matchID, agree}: my answer to the match's invite (agreed: I join my corps' team, else I leave it), answered
        /// {matchID, agree: whether I am in the team}.
        /// </summary>
        private static void _OnDealInvite(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int matchID = OwnState.Int(body, "matchID");
            _SetPlayer(session, matchID, session.Account.CharId, OwnState.Bool(body, "agree"));
            JsonData entry = _Entry(session, matchID, false);
            session.Send(7108, OwnState.Obj("matchID", matchID, "agree", entry != null && OwnState.Ints(entry, "players").Contains(session.Account.CharId)));
        }

        /// <summary>
        /// {matchID, leaderID, players[], type}.
        /// </summary>
        private static JsonData _Players(Session session, int matchID, int type)
        {
            JsonData entry = _Entry(session, matchID, false);
            return OwnState.Obj("matchID", matchID, "leaderID", OwnState.Int(entry, "leaderID"),
                "players", entry == null ? _Places(session, matchID) : OwnState.List(entry, "players"), "type", type);
        }

        /// <summary>
        /// The player joins (or leaves) my corps' team for the match (7110 {matchID, add, charID, serverID}; 7108
        /// {matchID, agree}: my answer to the match's invite, agreed to join, else to leave): he takes its first empty
        /// place (nothing when it has none or holds him), or his place is emptied; the members are told the team (7106,
        /// type 1 add, 2 remove).
        /// </summary>
        private static void _SetPlayer(Session session, int matchID, int charID, bool add)
        {
            JsonData entry = _Entry(session, matchID, true);
            if (entry == null)
            {
                return;
            }
            List<int> players = OwnState.Ints(entry, "players");
            int place = players.IndexOf(add ? 0 : charID);
            if (place < 0 || (add && players.Contains(charID)))
            {
                return;
            }
            players[place] = add ? charID : 0;
            entry["players"] = OwnState.IntArray(players);
            foreach (Session member in _MemberSessions(session)) member.Send(7106, _Players(member, matchID, add ? 1 : 2));
        }

        /// <summary>
        /// {matchID}: my corps' team for the match (its players on line, me alone when it has none) waits for another
        /// corps' team of the same match; the two are a match (seed league "matchModes"), each team on its own side and
        /// as many players a side as the smaller team has, led to the combat server as a queue's match is
        /// (MatchHandlers.Start). Nothing is answered.
        /// </summary>
        private void _OnStartMatch(Session session, JsonData body)
        {
            int matchID = OwnState.Int(body, "matchID");
            JsonData entry = _Entry(session, matchID, false);
            if (entry == null)
            {
                return;
            }
            List<Session> team = new List<Session>();
            foreach (int charID in OwnState.Ints(entry, "players"))
            {
                Session player = OwnState.SessionsOf(session.Server, charID).Find(s => s.Values.ContainsKey("combatLoginSign"));
                if (player != null) team.Add(player);
            }
            if (team.Count == 0)
            {
                team.Add(session);
            }
            int corpsID = OwnState.Int(entry, "corpsID");
            m_waiting.RemoveAll(w => w.CorpsID == corpsID && w.MatchID == matchID);
            Waiting other = m_waiting.Find(w => w.MatchID == matchID);
            if (other == null)
            {
                m_waiting.Add(new Waiting { CorpsID = corpsID, MatchID = matchID, Team = team });
                return;
            }
            m_waiting.Remove(other);
            List<Session> rival = other.Team;
            List<Session> players = new List<Session>();
            List<int> sides = new List<int>();
            for (int i = 0; i < Math.Min(team.Count, rival.Count); ++i)
            {
                players.Add(rival[i]);
                players.Add(team[i]);
                sides.AddRange(new[] { 0, 1 });
            }
            MatchHandlers.Start(session.Server, players, sides, _League(session)["matchModes"].ToJson());
        }

        /// <summary>
        /// {matchID (league id)}: {matchID, list[]: the published corps' cards}.
        /// </summary>
        private static void _OnPublishedCorps(Session session, JsonData body)
        {
            int leagueID = OwnState.Int(body, "matchID");
            JsonData list = World.NewArray();
            foreach (int corpsID in OwnState.Ints(_Published(session), leagueID.ToString()))
            {
                JsonData corps = _Corps(session.Server.World, corpsID);
                if (corps == null) continue;
                list.Add(OwnState.Obj("corpsID", corpsID, "serverID", OwnState.Int(corps, "serverID"), "name", OwnState.Str(corps, "name"),
                    "iconID", OwnState.Int(corps, "iconID"), "type", OwnState.Int(corps, "type"), "memberNum", OwnState.List(corps, "members").Count,
                    "maxMemberNum", OwnState.Int(corps, "maxMemberNum"), "teamScore", OwnState.Int(corps, "teamScore")));
            }
            session.Send(7107, OwnState.Obj("matchID", leagueID, "list", list));
        }

        /// <summary>
        /// {leagueID, costType}: my corps is published for the league, paid with the publishCost's gold (costType 0) or
        /// diamonds (1); nothing is answered.
        /// </summary>
        private static void _OnPublishCorps(Session session, JsonData body)
        {
            JsonData corps = _MyCorps(session);
            if (corps == null)
            {
                return;
            }
            int costType = OwnState.Int(body, "costType");
            JsonData costs = OwnState.List(_League(session), "publishCost");
            int cost = costType < costs.Count ? (int)costs[costType] : 0;
            if (!OwnState.Pay(session, costType == 1 ? "charCredit" : "charGold", cost))
            {
                return;
            }
            JsonData published = _Published(session);
            string key = OwnState.Int(body, "leagueID").ToString();
            List<int> ids = OwnState.Ints(published, key);
            if (!ids.Contains(OwnState.Int(corps, "corpsID")))
            {
                ids.Add(OwnState.Int(corps, "corpsID"));
            }
            published[key] = OwnState.IntArray(ids);
        }

        /// <summary>
        /// {matchID, career}: {matchID, career, list[]}, ranked by integral.
        /// </summary>
        private static void _OnRankList(Session session, JsonData body)
        {
            int matchID = OwnState.Int(body, "matchID");
            bool career = OwnState.Bool(body, "career");
            session.Send(7111, OwnState.Obj("matchID", matchID, "career", career, "list", _Ranks(session, matchID, career)));
        }

        /// <summary>
        /// {matchID, corpsID}: the corps' row of the match's ranking (rank 0 when it is not ranked).
        /// </summary>
        private static void _OnCorpsRank(Session session, JsonData body)
        {
            int matchID = OwnState.Int(body, "matchID");
            int corpsID = OwnState.Int(body, "corpsID");
            JsonData row = OwnState.Find(_Ranks(session, matchID, false), "corpsID", corpsID);
            if (row == null)
            {
                JsonData corps = _Corps(session.Server.World, corpsID);
                row = OwnState.Obj("rank", 0, "corpsID", corpsID, "serverID", OwnState.Int(corps, "serverID"), "corpsName", OwnState.Str(corps, "name"),
                    "corpsIcon", OwnState.Int(corps, "iconID"), "integral", 0, "win", 0, "lose", 0);
            }
            row["matchID"] = matchID;
            session.Send(7112, row);
        }

        private static JsonData _Ranks(Session session, int matchID, bool career)
        {
            JsonData all = _League(session);
            JsonData seed = OwnState.List(all, career ? "careerRanks" : "ranks");
            List<JsonData> rows = new List<JsonData>();
            foreach (JsonData one in seed)
            {
                if (OwnState.Int(one, "matchID") == matchID) rows.Add(one);
            }
            rows.Sort((a, b) => OwnState.Int(b, "integral").CompareTo(OwnState.Int(a, "integral")));
            JsonData list = World.NewArray();
            for (int i = 0; i < rows.Count; ++i)
            {
                JsonData corps = _Corps(session.Server.World, OwnState.Int(rows[i], "corpsID"));
                list.Add(OwnState.Obj("rank", i + 1, "corpsID", OwnState.Int(rows[i], "corpsID"), "serverID", OwnState.Int(rows[i], "serverID"),
                    "corpsName", corps != null ? OwnState.Str(corps, "name") : OwnState.Str(rows[i], "corpsName"),
                    "corpsIcon", corps != null ? OwnState.Int(corps, "iconID") : OwnState.Int(rows[i], "corpsIcon"),
                    "integral", OwnState.Int(rows[i], "integral"), "win", OwnState.Int(rows[i], "win"), "lose", OwnState.Int(rows[i], "lose")));
            }
            return list;
        }

        /// <summary>
        /// A team's empty places (0 each), as many as the match's "places".
        /// </summary>
        private static JsonData _Places(Session session, int matchID)
        {
            return OwnState.IntArray(new int[OwnState.Int(OwnState.Find(OwnState.List(_League(session), "matches"), "matchID", matchID), "places")]);
        }

        private static JsonData _League(Session session)
        {
            return session.Server.World.Section("league") ?? World.NewObject();
        }

        private static JsonData _Published(Session session)
        {
            JsonData league = _League(session);
            if (!league.ContainsKey("published") || !league["published"].IsObject)
            {
                league["published"] = World.NewObject();
            }
            return league["published"];
        }

        /// <summary>
        /// My corps' sign-up for the match (made when make is set; null when I am in no corps).
        /// </summary>
        private static JsonData _Entry(Session session, int matchID, bool make)
        {
            JsonData corps = session.Account == null ? null : _MyCorps(session);
            if (corps == null)
            {
                return null;
            }
            int corpsID = OwnState.Int(corps, "corpsID");
            JsonData entries = OwnState.List(_League(session), "entries");
            foreach (JsonData entry in entries)
            {
                if (OwnState.Int(entry, "corpsID") == corpsID && OwnState.Int(entry, "matchID") == matchID) return entry;
            }
            if (!make)
            {
                return null;
            }
            JsonData made = OwnState.Obj("corpsID", corpsID, "matchID", matchID, "corpsCheck", 0, "leaderID", 0, "players", _Places(session, matchID));
            entries.Add(made);
            return made;
        }

        /// <summary>
        /// My status in my corps (1 captain, 2 cocaptain, 0 member or none).
        /// </summary>
        private static int _Status(Session session)
        {
            JsonData corps = _MyCorps(session);
            return corps == null ? 0 : OwnState.Int(OwnState.Find(OwnState.List(corps, "members"), "charID", session.Account.CharId), "status");
        }

        private static JsonData _MyCorps(Session session)
        {
            JsonData section = session.Server.World.Section("corps");
            foreach (JsonData corps in section == null ? World.NewArray() : OwnState.List(section, "list"))
            {
                if (OwnState.Find(OwnState.List(corps, "members"), "charID", session.Account.CharId) != null) return corps;
            }
            return null;
        }

        private static JsonData _Corps(World world, int corpsID)
        {
            JsonData section = world.Section("corps");
            return section == null ? null : OwnState.Find(OwnState.List(section, "list"), "corpsID", corpsID);
        }

        /// <summary>
        /// The game connections of my corps' members.
        /// </summary>
        private static List<Session> _MemberSessions(Session session)
        {
            JsonData corps = _MyCorps(session);
            if (corps == null)
            {
                return new List<Session> { session };
            }
            return session.Server.Sessions(ServerKind.Game).FindAll(s => s.Account != null
                && OwnState.Find(OwnState.List(corps, "members"), "charID", s.Account.CharId) != null);
        }
    }
}
