// Stand-in for the game's servers, which are not in the repo: the game server's list of live games to watch.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Live games (4101, 4102): the games being played that can be watched, by kind or by a searched name. State
    /// section "liveGames" (empty in the seed; WatchHandlers.Track lists each found match): each game as the list gives
    /// it ({game, server, time, teams[]: {team, name, server, head, score, players[]: {name, hero, sum}}}) with its
    /// kind, type (OBGameInfo.eOBGameType). Watching (4103) is answered by the combat login that follows it, not here.
    /// </summary>
    public class ObHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 4101, _OnGameList);
            server.Handlers.On(ServerKind.Game, 4102, _OnSearchGame);
        }

        /// <summary>
        /// {type}: the games of that kind.
        /// </summary>
        private static void _OnGameList(Session session, JsonData body)
        {
            int type = (int)body["type"];
            _Send(session, 4101, game => OwnState.Int(game, "type") == type);
        }

        /// <summary>
        /// {name}: the games where a team's or a player's name holds the text.
        /// </summary>
        private static void _OnSearchGame(Session session, JsonData body)
        {
            string name = (string)body["name"];
            _Send(session, 4102, game =>
            {
                JsonData teams = OwnState.List(game, "teams");
                for (int t = 0; name.Length > 0 && t < teams.Count; ++t)
                {
                    if (_Holds(teams[t], name)) return true;
                    JsonData players = OwnState.List(teams[t], "players");
                    for (int p = 0; p < players.Count; ++p)
                    {
                        if (_Holds(players[p], name)) return true;
                    }
                }
                return false;
            });
        }

        private static bool _Holds(JsonData named, string text)
        {
            return OwnState.Str(named, "name").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static void _Send(Session session, int msgId, Predicate<JsonData> pick)
        {
            JsonData games = World.NewArray();
            JsonData live = session.Server.World.Section("liveGames");
            for (int i = 0; live != null && i < live.Count; ++i)
            {
                if (!pick(live[i])) continue;
                games.Add(HallPlayers.Without(live[i], "type"));
            }
            JsonData rsp = World.NewObject();
            rsp["games"] = games;
            session.Send(msgId, rsp);
        }
    }
}
