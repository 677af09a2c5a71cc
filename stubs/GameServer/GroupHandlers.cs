// Stand-in for the game's servers, which are not in the repo: the game server's teams formed for a group match.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// A team: {teamID, leaderID, mapMode, teamMode, members[] (the char ids who joined its leader), ready[]}, kept as
    /// "group" with each of its players' connections (an invite to a team of a stand-in player, with the invited's) till
    /// its match is made (MatchHandlers.Start).
    /// A friend invited to my team (6004 {charID, mapMode, teamMode}; of a corps team, teamMode 7, a member of my corps)
    /// is a stand-in player: he answers after a moment (ANSWER_MS, as a player takes to accept), joining when on line
    /// (his card's status 1) and refusing otherwise (6004 {charID, result: 1 joined, 0 refused}), and is ready a moment
    /// later; he does not join a team left before he answers, and its answer is not sent. A ready (6006 {teamID}) is
    /// told to the team (6006 {charID, result 1}); the leader's start (6005 {mapMode, teamMode, playerMode}) with every
    /// member ready is told to the team ({result 0}, else {result 1} to him) and is
    /// each player's match request of those modes (1801, the queue's); a stand-in leader starts once his members are. A player leaving (6007) or put
    /// out by the leader (6008 {charID}) is told to the team and to him ({charID}); the leader's leaving ends the team,
    /// and a stand-in member then invites him to a team he leads (6002). My answer to an invite (6003 {teamID, agree})
    /// is answered {teamID, agree, result: 0, or 1 when the team is no more}; agreed, I join it, told to its other
    /// players as my card (6001). A player leaving the team's match search (1806, MatchHandlers) leaves the team.
    /// </summary>
    public class GroupHandlers : IHandlers
    {
        private const int MSG_INTEAM_PLAYER_INFO = 6001;
        private const int MSG_INVITE_NOTIFY = 6002;
        private const int MSG_RESPONSE_INVITE = 6003;
        private const int MSG_INVITE_GROUP = 6004;
        private const int MSG_GROUP_START = 6005;
        private const int MSG_GROUP_READY = 6006;
        private const int MSG_EXIT_GROUP = 6007;
        private const int MSG_GROUP_KICK = 6008;
        private const int STATUS_ONLINE = 1;
        private const int TEAM_MODE_CORPS = 7;
        /// <summary>The combat type of a team's invite (RemoteCombatMode.Match2v2: a team's, not a room's).</summary>
        private const int INVITE_COMBAT_TYPE = 2;
        private const int ANSWER_MS = 1000;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, MSG_INVITE_GROUP, _OnInvite);
            server.Handlers.On(ServerKind.Game, MSG_RESPONSE_INVITE, _OnResponseInvite);
            server.Handlers.On(ServerKind.Game, MSG_GROUP_START, (s, b) => _Start(s.Server, Team(s), s.Account == null ? 0 : s.Account.CharId, b));
            server.Handlers.On(ServerKind.Game, MSG_GROUP_READY, _OnReady);
            server.Handlers.On(ServerKind.Game, MSG_EXIT_GROUP, (s, b) => { if (s.Account != null) Leave(s.Server, Team(s), s.Account.CharId, MSG_EXIT_GROUP); });
            server.Handlers.On(ServerKind.Game, MSG_GROUP_KICK, _OnKick);
        }

        /// <summary>The team of the connection, else null.</summary>
        public static JsonData Team(Session session)
        {
            return session.Values.ContainsKey("group") ? (JsonData)session.Values["group"] : null;
        }

        /// <summary>The game connections of the team's players (its leader first).</summary>
        public static List<Session> Sessions(Server server, JsonData team)
        {
            List<Session> sessions = new List<Session>();
            if (team == null) return sessions;
            foreach (int charId in Players(team)) sessions.AddRange(OwnState.SessionsOf(server, charId).FindAll(s => Team(s) == team));
            return sessions;
        }

        /// <summary>The char ids of the team's players, its leader first (none when no team).</summary>
        public static List<int> Players(JsonData team)
        {
            List<int> players = OwnState.Ints(team, "members");
            if (team != null) players.Insert(0, OwnState.Int(team, "leaderID"));
            return players;
        }

        private static void _Tell(Server server, JsonData team, int msgId, JsonData body)
        {
            foreach (Session player in Sessions(server, team)) player.Send(msgId, body);
        }

        private static JsonData _NewTeam(Server server, int leaderId, int mapMode, int teamMode)
        {
            return OwnState.Obj("teamID", server.World.NextInt(), "leaderID", leaderId, "mapMode", mapMode, "teamMode", teamMode,
                "members", World.NewArray(), "ready", World.NewArray());
        }

        private static void _OnInvite(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            Server server = session.Server;
            int me = session.Account.CharId;
            int charId = OwnState.Int(body, "charID");
            int mapMode = OwnState.Int(body, "mapMode");
            int teamMode = OwnState.Int(body, "teamMode");
            JsonData card = HallPlayers.Card(server.World, charId);
            JsonData corps = CorpsHandlers.CorpsOf(server.World, me);
            bool known = teamMode == TEAM_MODE_CORPS ? corps != null && CorpsHandlers.CorpsOf(server.World, charId) == corps
                : OwnState.Ints(OwnState.Own(session, "friends"), "list").Contains(charId);
            int result = known && card != null && OwnState.Int(card, "status") == STATUS_ONLINE ? 1 : 0;
            JsonData team = Team(session);
            if (result == 1)
            {
                if (team == null || OwnState.Int(team, "leaderID") != me || OwnState.Int(team, "mapMode") != mapMode || OwnState.Int(team, "teamMode") != teamMode)
                {
                    team = _NewTeam(server, me, mapMode, teamMode);
                    session.Values["group"] = team;
                }
            }
            server.After(ANSWER_MS, () =>
            {
                // He joins as he answers; not a team left in the meantime, whose answer is not sent.
                if (Team(session) != team) return;
                if (result == 1 && !HallPlayers.Has(team["members"], charId)) team["members"].Add(charId);
                session.Send(MSG_INVITE_GROUP, OwnState.Obj("charID", charId, "result", result));
                if (result == 1) server.After(ANSWER_MS, () => _Ready(server, team, charId));
            });
        }

        /// <summary>The player of the team is ready: told to the team; a stand-in leader then starts when all are.</summary>
        private static void _Ready(Server server, JsonData team, int charId)
        {
            if (!Players(team).Contains(charId) || Sessions(server, team).Count == 0)
            {
                return;
            }
            if (!HallPlayers.Has(team["ready"], charId)) team["ready"].Add(charId);
            _Tell(server, team, MSG_GROUP_READY, OwnState.Obj("charID", charId, "result", 1));
            int leaderId = OwnState.Int(team, "leaderID");
            if (OwnState.SessionsOf(server, leaderId).Count == 0)
            {
                server.After(ANSWER_MS, () => _Start(server, team, leaderId, null));
            }
        }

        private static void _OnReady(Session session, JsonData body)
        {
            JsonData team = Team(session);
            if (session.Account != null && team != null && OwnState.Int(team, "teamID") == OwnState.Int(body, "teamID"))
            {
                _Ready(session.Server, team, session.Account.CharId);
            }
        }

        /// <summary>
        /// The leader's start ({mapMode, teamMode, playerMode}; a stand-in's: the team's modes, as many players as its
        /// map holds): with every member ready, {result 0} to the team and each player's match request of these modes; else
        /// {result 1} to the leader.
        /// </summary>
        private static void _Start(Server server, JsonData team, int leaderId, JsonData body)
        {
            if (team == null || OwnState.Int(team, "leaderID") != leaderId)
            {
                foreach (Session leader in OwnState.SessionsOf(server, leaderId)) leader.Send(MSG_GROUP_START, OwnState.Obj("result", 1));
                return;
            }
            List<int> members = OwnState.Ints(team, "members");
            if (members.Count == 0 || !members.TrueForAll(m => HallPlayers.Has(team["ready"], m)))
            {
                foreach (Session leader in OwnState.SessionsOf(server, leaderId)) leader.Send(MSG_GROUP_START, OwnState.Obj("result", 1));
                return;
            }
            // A stand-in's: its map's size, as the rooms' match modes of its map mode give it.
            JsonData sizes = server.World.Section("rooms")["matchModes"];
            string size = new List<string>(sizes.Keys).Find(k => OwnState.Int(sizes[k], "mapMode") == OwnState.Int(team, "mapMode"));
            JsonData modes = body != null ? OwnState.Obj("mapMode", OwnState.Int(body, "mapMode"), "teamMode", OwnState.Int(body, "teamMode"),
                "playerMode", OwnState.Int(body, "playerMode")) : OwnState.Obj("mapMode", OwnState.Int(team, "mapMode"), "teamMode",
                OwnState.Int(team, "teamMode"), "playerMode", size == null ? members.Count + 1 : OwnState.Int(sizes[size], "playerMode"));
            foreach (Session player in Sessions(server, team))
            {
                player.Send(MSG_GROUP_START, OwnState.Obj("result", 0));
                server.Handlers.Dispatch(player, 1801, modes);
            }
        }

        /// <summary>
        /// The player leaves the team (msgId: 6007 leaving, 6008 put out, told to the team and to him as {charID}; 1807 a
        /// team's match search left, told to the others as {result 0, charID}). The leader's leaving ends the team: a
        /// stand-in member invites him to a team of his own.
        /// </summary>
        public static void Leave(Server server, JsonData team, int charId, int msgId)
        {
            if (team == null || !Players(team).Contains(charId))
            {
                return;
            }
            List<Session> told = Sessions(server, team);
            JsonData notice = msgId == 1807 ? OwnState.Obj("result", 0, "charID", charId) : OwnState.Obj("charID", charId);
            foreach (Session player in told)
            {
                if (msgId != 1807 || player.Account.CharId != charId) player.Send(msgId, notice);
            }
            bool leader = OwnState.Int(team, "leaderID") == charId;
            foreach (Session player in told)
            {
                if (leader || player.Account.CharId == charId) player.Values.Remove("group");
            }
            OwnState.RemoveAll(team, "members", m => (m.IsInt ? (int)m : (int)(long)m) == charId);
            OwnState.RemoveAll(team, "ready", m => (m.IsInt ? (int)m : (int)(long)m) == charId);
            if (!leader)
            {
                return;
            }
            foreach (int member in OwnState.Ints(team, "members"))
            {
                JsonData card = HallPlayers.Card(server.World, member);
                if (card == null || OwnState.SessionsOf(server, member).Count > 0)
                {
                    continue;
                }
                JsonData own = _NewTeam(server, member, OwnState.Int(team, "mapMode"), OwnState.Int(team, "teamMode"));
                own["members"].Add(charId);
                server.After(ANSWER_MS, () =>
                {
                    foreach (Session invited in OwnState.SessionsOf(server, charId))
                    {
                        invited.Values["groupInvite"] = own;
                        invited.Send(MSG_INVITE_NOTIFY, OwnState.Obj("charId", member, "name", OwnState.Str(card, "name"), "icon", OwnState.Int(card, "icon"),
                            "headFrame", OwnState.Int(card, "headFrame"), "honor", OwnState.Int(card, "honor"), "teamID", OwnState.Int(own, "teamID"),
                            "combatType", INVITE_COMBAT_TYPE, "roomPassword", string.Empty, "teamMode", OwnState.Int(own, "teamMode"),
                            "mapMode", OwnState.Int(own, "mapMode")));
                    }
                });
                return;
            }
        }

        private static void _OnKick(Session session, JsonData body)
        {
            JsonData team = Team(session);
            if (session.Account != null && team != null && OwnState.Int(team, "leaderID") == session.Account.CharId)
            {
                Leave(session.Server, team, OwnState.Int(body, "charID"), MSG_GROUP_KICK);
            }
        }

        /// <summary>
        /// {teamID, agree}: my answer to the invite of that team (the one kept with my connection); agreed, I join it
        /// (its other players are told my card) and my own team, if any, is left.
        /// </summary>
        private static void _OnResponseInvite(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int teamId = OwnState.Int(body, "teamID");
            int agree = OwnState.Int(body, "agree");
            JsonData team = session.Values.ContainsKey("groupInvite") ? (JsonData)session.Values["groupInvite"] : null;
            if (team == null || OwnState.Int(team, "teamID") != teamId)
            {
                session.Send(MSG_RESPONSE_INVITE, OwnState.Obj("teamID", teamId, "agree", agree, "result", 1));
                return;
            }
            session.Values.Remove("groupInvite");
            int me = session.Account.CharId;
            if (agree != 1)
            {
                OwnState.RemoveAll(team, "members", m => (m.IsInt ? (int)m : (int)(long)m) == me);
            }
            else
            {
                Leave(session.Server, Team(session), me, MSG_EXIT_GROUP);
                JsonData card = HallPlayers.Card(session.Account);
                JsonData player = session.Account.Player;
                _Tell(session.Server, team, MSG_INTEAM_PLAYER_INFO, OwnState.Obj("charId", me, "serverId", OwnState.Int(card, "serverID"),
                    "name", OwnState.Str(card, "name"), "headId", OwnState.Int(card, "icon"), "headFrame", OwnState.Int(player, "headFrame"),
                    "country", OwnState.Int(card, "country"), "isReady", false));
                if (!HallPlayers.Has(team["members"], me)) team["members"].Add(me);
                session.Values["group"] = team;
            }
            session.Send(MSG_RESPONSE_INVITE, OwnState.Obj("teamID", teamId, "agree", agree, "result", 0));
        }
    }
}
