// Stand-in for the game's servers, which are not in the repo: the match queue of the game server and the combat
// server's login, heartbeat and prepare phase.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Match request (1801 → 1805 at once, 1802 when the match is found: Start, also for a room's, a team's or a
    /// league's match), cancel (1803 → 1804), a team's group exit (1806 → 1807, the team's other players too); on the
    /// combat server: time (2001 → 2002), heartbeat (2003 → 2004), login (2011, then the prepare list 2101), ready (2102 → 2102 to the match, 2103 once all are ready, when the battle begins:
    /// CombatBattleHandlers.Begin). Seed section "match": {waitTime (s, the estimate told), foundAfterMs (when the
    /// players queued with the same modes make a match), prepareTime (s)}.
    /// </summary>
    public class MatchHandlers : IHandlers
    {
        /// <summary>
        /// The players of one match (game sessions, each on his side), its teams' stand-in players, and the combat
        /// sessions logged in for them.
        /// </summary>
        public class Match
        {
            public readonly List<Session> Players = new List<Session>();
            /// <summary>Each player's side (0 or 1), in the players' order.</summary>
            public readonly List<int> Sides = new List<int>();
            /// <summary>The seats of the teams' stand-in players (BanPickHandlers.StandIns), their picks made.</summary>
            public readonly List<JsonData> StandIns = new List<JsonData>();
            public readonly List<Session> Combat = new List<Session>();
            public readonly HashSet<int> Ready = new HashSet<int>();

            /// <summary>That player's side (0 or 1).</summary>
            public int Side(Session player)
            {
                return Sides[Players.IndexOf(player)];
            }

            /// <summary>That player's seat on his side: his side's players before him.</summary>
            public int Seat(Session player)
            {
                int i = Players.IndexOf(player);
                return Sides.GetRange(0, i).FindAll(s => s == Sides[i]).Count;
            }

            /// <summary>The player at that seat of that side, else null.</summary>
            public Session At(int side, int seat)
            {
                return Players.Find(p => Side(p) == side && Seat(p) == seat);
            }
        }

        private readonly List<Session> m_queue = new List<Session>();

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 1801, _OnRequestMatch);
            server.Handlers.On(ServerKind.Game, 1803, (s, b) => _OnLeaveQueue(s, 1804));
            server.Handlers.On(ServerKind.Game, 1806, _OnExitGroupMatch);
            server.Handlers.On(ServerKind.Combat, 2001, (s, b) => s.Send(2002, b));
            server.Handlers.On(ServerKind.Combat, 2003, (s, b) => s.Send(2004, b));
            server.Handlers.On(ServerKind.Combat, 2011, _OnCombatLogin);
            server.Handlers.On(ServerKind.Combat, 2102, _OnReady);
            server.Handlers.OnClosed(s => m_queue.Remove(s));
        }

        /// <summary>
        /// {mapMode, teamMode, playerMode}: the player joins the queue (1805 with the estimated wait); after the seed's
        /// delay everyone queued with the same modes gets the combat server's address and his combat sign (1802).
        /// </summary>
        private void _OnRequestMatch(Session session, JsonData body)
        {
            JsonData rsp = World.NewObject();
            if (session.Account == null || m_queue.Contains(session))
            {
                rsp["result"] = 1;
                session.Send(1805, rsp);
                return;
            }
            JsonData seed = session.Server.World.Section("match");
            session.Values["matchModes"] = body.ToJson();
            m_queue.Add(session);
            rsp["result"] = 0;
            rsp["waitTime"] = seed["waitTime"];
            session.Send(1805, rsp);
            session.Server.After((int)seed["foundAfterMs"], () => _Found(session));
        }

        private void _Found(Session first)
        {
            if (!m_queue.Contains(first))
            {
                return;
            }
            List<Session> players = m_queue.FindAll(s => (string)s.Values["matchModes"] == (string)first.Values["matchModes"]);
            m_queue.RemoveAll(players.Contains);
            Start(first.Server, players, null, (string)first.Values["matchModes"]);
        }

        /// <summary>
        /// A match of these players with these modes ({mapMode, teamMode, playerMode}) was made: a queue's, a custom
        /// room's start or a league match's. Each is on his side (0 or 1): the one given (a room's seat's, a league
        /// entry's), else a queue's: a team-up's players on its first one's, any other on the emptier side (a plain
        /// queue's in turn); the teams' stand-in players take their seats, and the teams end, as the client's do. Each gets
        /// the combat server's address, his combat sign and the match's modes (1802); the hero selection and the ban-pick
        /// its map mode needs begin.
        /// </summary>
        public static void Start(Server server, List<Session> players, List<int> sides, string modes)
        {
            Match match = new Match();
            match.Players.AddRange(players);
            for (int i = 0; i < players.Count; ++i)
            {
                int mate = players.FindIndex(p => p == players[i] || (GroupHandlers.Team(p) != null && GroupHandlers.Team(p) == GroupHandlers.Team(players[i])));
                match.Sides.Add(sides != null ? sides[i] : mate < i ? match.Sides[mate]
                    : match.Sides.FindAll(s => s == 1).Count < match.Sides.FindAll(s => s == 0).Count ? 1 : 0);
            }
            match.StandIns.AddRange(BanPickHandlers.StandIns(server, match, OwnState.Int(JsonMapper.ToObject(modes), "playerMode")));
            foreach (Session player in match.Players)
            {
                player.Values["matchModes"] = modes;
                player.Values["match"] = match;
                player.Values.Remove("group");
                JsonData rsp = World.NewObject();
                rsp["ip"] = player.Server.Host;
                rsp["port"] = player.Server.CombatPort;
                rsp["sign"] = (int)player.Values["combatLoginSign"];
                JsonData matchModes = JsonMapper.ToObject(modes);
                foreach (string key in new[] { "mapMode", "teamMode", "playerMode" })
                {
                    if (matchModes.ContainsKey(key)) rsp[key] = matchModes[key];
                }
                player.Send(1802, rsp);
            }
            HeroSelectHandlers.Begin(server, match);
            BanPickHandlers.Begin(server, match);
            WatchHandlers.Track(server, match);
        }

        /// <summary>
        /// Cancel (1803 → 1804) or group exit (1806 → 1807): {result} 0 when the player was queued.
        /// </summary>
        private void _OnLeaveQueue(Session session, int answer)
        {
            JsonData rsp = World.NewObject();
            rsp["result"] = m_queue.Remove(session) ? 0 : 1;
            session.Send(answer, rsp);
        }

        /// <summary>
        /// A team player's group exit (1806 → 1807): the team's other players leave the queue too, told as 1807 {result
        /// 0, charID}, and he leaves the team (GroupHandlers).
        /// </summary>
        private void _OnExitGroupMatch(Session session, JsonData body)
        {
            JsonData team = GroupHandlers.Team(session);
            _OnLeaveQueue(session, 1807);
            foreach (Session player in GroupHandlers.Sessions(session.Server, team)) m_queue.Remove(player);
            if (session.Account != null) GroupHandlers.Leave(session.Server, team, session.Account.CharId, 1807);
        }

        /// <summary>
        /// {sign, combatMode, playerMod, …, gameid}: the player whose game login gave that sign joins his match's
        /// combat; all of the match's players get the prepare list (2101). An unknown sign is not answered.
        /// </summary>
        private void _OnCombatLogin(Session session, JsonData body)
        {
            if (WatchHandlers.Join(session, body))
            {
                return;
            }
            Session game = session.Server.Sessions(ServerKind.Game).Find(s =>
                s.Values.ContainsKey("match") && (int)s.Values["combatLoginSign"] == (int)body["sign"]);
            if (game == null)
            {
                return;
            }
            Match match = (Match)game.Values["match"];
            session.Account = game.Account;
            session.Values["match"] = match;
            match.Combat.Add(session);
            JsonData list = World.NewObject();
            list["time"] = session.Server.World.Section("match")["prepareTime"];
            list["players"] = World.NewArray();
            for (int i = 0; i < match.Players.Count; ++i)
            {
                JsonData player = World.NewObject();
                player["charID"] = match.Players[i].Account.CharId;
                player["serverID"] = match.Players[i].Account.Player.ContainsKey("serverId") ? match.Players[i].Account.Player["serverId"] : new JsonData(0);
                player["head"] = match.Players[i].Account.Player["charHead"];
                player["team"] = match.Sides[i];
                player["ready"] = match.Ready.Contains(match.Players[i].Account.CharId);
                list["players"].Add(player);
            }
            foreach (Session combat in match.Combat) combat.Send(2101, list);
        }

        /// <summary>
        /// {charID}: the player is ready; the match's players are told (2102), and the prepare phase ends (2103) once
        /// every player is.
        /// </summary>
        private void _OnReady(Session session, JsonData body)
        {
            Match match = session.Values.ContainsKey("match") ? (Match)session.Values["match"] : null;
            if (match == null || session.Account.CharId != (int)body["charID"] || !match.Ready.Add(session.Account.CharId))
            {
                return;
            }
            JsonData rsp = World.NewObject();
            rsp["charID"] = session.Account.CharId;
            foreach (Session combat in match.Combat) combat.Send(2102, rsp);
            if (match.Ready.Count == match.Players.Count)
            {
                foreach (Session combat in match.Combat) combat.Send(2103, World.NewObject());
                CombatBattleHandlers.Begin(session.Server, match);
            }
        }
    }
}
