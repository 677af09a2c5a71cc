// Stand-in for the game's servers, which are not in the repo: watching a live game.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Watching (4103 {game: server id &lt;&lt; 32 + game id}): a game of the live list is answered as a found match
    /// is (4103 {ip, port, sign}); the combat login that follows (2011 with that gameid, signed with the watcher's
    /// char id) puts the watcher in the game: a found match of this server (Track lists it among the live games while
    /// its players are on and its battle has not ended) is followed by the watcher from its prepare phase or into its
    /// running battle. Seed section "watch": {type (the live-list kind, OBGameInfo.eOBGameType, matches are listed under)}.
    /// </summary>
    public class WatchHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 4103, _OnWatch);
            server.Handlers.OnClosed(_Untrack);
        }

        /// <summary>
        /// A match was found: it is listed among the live games, its teams as the battle seats its players.
        /// </summary>
        public static void Track(Server server, MatchHandlers.Match match)
        {
            foreach (Session player in match.Players) _Untrack(player);
            Session first = match.Players[0];
            JsonData game = World.NewObject();
            game["type"] = server.World.Section("watch")["type"];
            game["game"] = server.World.NextInt();
            game["server"] = OwnState.Int(first.Account.Player, "serverId");
            game["time"] = 0;
            game["teams"] = World.NewArray();
            for (int team = 1; team <= 2; ++team)
            {
                JsonData entry = World.NewObject();
                List<Session> side = match.Players.FindAll(p => match.Side(p) == team - 1);
                entry["team"] = team;
                entry["name"] = side.Count > 0 ? side[0].Account.Player["charName"] : new JsonData(string.Empty);
                entry["server"] = game["server"];
                entry["head"] = side.Count > 0 ? side[0].Account.Player["charHead"] : new JsonData(0);
                entry["score"] = 0;
                entry["players"] = World.NewArray();
                foreach (Session one in side)
                {
                    JsonData player = World.NewObject();
                    player["name"] = one.Account.Player["charName"];
                    player["hero"] = one.Values.ContainsKey("heroId") ? (int)one.Values["heroId"] : 0;
                    player["sum"] = (long)one.Account.CharId;
                    entry["players"].Add(player);
                }
                game["teams"].Add(entry);
            }
            server.World.Section("liveGames").Add(game);
            foreach (Session player in match.Players) player.Values["watchGame"] = _Id(game);
        }

        /// <summary>
        /// The match's battle began: its live game's time is its start (unix seconds), as the list tells it.
        /// </summary>
        public static void Started(Server server, MatchHandlers.Match match)
        {
            JsonData live = server.World.Section("liveGames");
            foreach (Session player in match.Players)
            {
                for (int i = 0; player.Values.ContainsKey("watchGame") && i < live.Count; ++i)
                {
                    if (_Id(live[i]) == (long)player.Values["watchGame"]) live[i]["time"] = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                }
            }
        }

        /// <summary>
        /// The match's battle ended: it leaves the live list.
        /// </summary>
        public static void Ended(MatchHandlers.Match match)
        {
            foreach (Session player in match.Players) _Untrack(player);
        }

        private static long _Id(JsonData game)
        {
            return ((long)OwnState.Int(game, "server") << 32) + OwnState.Long(game, "game");
        }

        /// <summary>
        /// A player of a listed match left, or is in a new one, or its battle ended: the match leaves the live list.
        /// </summary>
        private static void _Untrack(Session session)
        {
            if (session.Kind != ServerKind.Game || !session.Values.ContainsKey("watchGame")) return;
            long id = (long)session.Values["watchGame"];
            session.Values.Remove("watchGame");
            JsonData live = session.Server.World.Section("liveGames");
            for (int i = live.Count - 1; i >= 0; --i)
            {
                if (_Id(live[i]) == id) ((System.Collections.IList)live).RemoveAt(i);
            }
        }

        /// <summary>
        /// {game}: a listed game is answered with this combat server's address and the watcher's char id as the sign.
        /// </summary>
        private static void _OnWatch(Session session, JsonData body)
        {
            long id = OwnState.Long(body, "game");
            JsonData live = session.Server.World.Section("liveGames");
            bool listed = false;
            for (int i = 0; i < live.Count; ++i) listed |= _Id(live[i]) == id;
            if (session.Account == null || !listed) return;
            JsonData rsp = World.NewObject();
            rsp["ip"] = session.Server.Host;
            rsp["port"] = session.Server.CombatPort;
            rsp["sign"] = session.Account.CharId;
            session.Send(4103, rsp);
        }

        /// <summary>
        /// The combat login of a watcher ({sign: char id, gameid}; false for a player's, gameid 0): a logged-in player
        /// of that char id follows the match listed under the game id (in its prepare phase he is told what its players
        /// are told, and its battle's; in its battle its start, then its actions).
        /// </summary>
        public static bool Join(Session session, JsonData body)
        {
            long id = OwnState.Long(body, "gameid");
            if (id <= 0) return false;
            Session watcher = session.Server.Sessions(ServerKind.Game).Find(s => s.Account != null && s.Account.CharId == (int)body["sign"]);
            Session player = session.Server.Sessions(ServerKind.Game).Find(s =>
                s.Values.ContainsKey("watchGame") && (long)s.Values["watchGame"] == id && s.Values.ContainsKey("match"));
            if (watcher == null) return true;
            session.Account = watcher.Account;
            if (player == null) return true;
            MatchHandlers.Match match = (MatchHandlers.Match)player.Values["match"];
            session.Values["team"] = 0;
            session.Values["hero"] = 0;
            Session fighting = match.Combat.Find(c => c.Values.ContainsKey("battle"));
            if (fighting == null)
                match.Combat.Add(session);
            else
                CombatBattleHandlers.Watch(session, fighting);
            return true;
        }
    }
}
