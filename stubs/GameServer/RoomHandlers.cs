// Stand-in for the game's servers, which are not in the repo: the game server's custom rooms.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Custom rooms (6701-6712 but 6703, unused). Seed section "rooms" (shared: nextID, matchModes (room mode → {mapMode,
    /// playerMode}), list {roomID, name, password, mode (players a team), hostID, players {teamID, seat, charID, ready}}).
    /// A room is made with its maker at the first seat; a join takes the first free seat of the emptier team (a locked room
    /// asks for its password); a move, a kick or a leave is told to the room (6712), a join or a ready mark as the whole
    /// room (6705); the last to leave closes it, a leaving host hands it on. An invite goes to the friend as the invite
    /// notice (6002) whose acceptance joins the room. The start (6711) makes the room's players a match, led to the combat
    /// server as a queue's match is (MatchHandlers.Start). The friends shown are the player's ("friends" list). The older
    /// room screen (6801-6804) sees the same rooms as slots (position = team × mode + seat): the host closes or opens a
    /// free one (closed: positions, no one is seated there), kicks (6803) and invites (6804) as above; its changes are told
    /// to the room as slots (6801).
    /// </summary>
    public class RoomHandlers : IHandlers
    {
        private const int SRT_FRIEND = 1;
        private const int TEAM_COUNT = 2;
        private const int MSG_ROOM_INFO = 6705;
        private const int MSG_SEAT_NOTIFY = 6712;
        private const int MSG_INVITE_NOTIFY = 6002;
        private const int MSG_ROOM_SLOTS = 6801;
        private const int POSITION_DISABLE = 1;
        private const int TEAM_MODE_ROOM = 2;
        /// <summary>The refusal of a join whose password is wrong.</summary>
        private const int WRONG_PASSWORD = 3;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 6701, _OnCreate);
            server.Handlers.On(ServerKind.Game, 6702, _OnList);
            server.Handlers.On(ServerKind.Game, 6704, _OnJoin);
            server.Handlers.On(ServerKind.Game, 6706, _OnChangePosition);
            server.Handlers.On(ServerKind.Game, 6707, _OnInvite);
            server.Handlers.On(ServerKind.Game, 6708, (s, b) => _Leave(s, _Room(s, b), OwnState.Int(b, "charID")));
            server.Handlers.On(ServerKind.Game, 6709, _OnQuit);
            server.Handlers.On(ServerKind.Game, 6710, _OnReady);
            server.Handlers.On(ServerKind.Game, 6711, _OnStartGame);
            server.Handlers.On(ServerKind.Game, 6802, _OnPositionState);
            server.Handlers.On(ServerKind.Game, 6803, _OnKickout);
            server.Handlers.On(ServerKind.Game, 6804, _OnInvite);
            server.Handlers.OnClosed(s => { if (s.Account != null && s.Kind == ServerKind.Game) _Leave(s, _RoomOf(s.Server.World, s.Account.CharId), s.Account.CharId); });
        }

        private static JsonData _Rooms(World world)
        {
            return OwnState.List(world.Section("rooms"), "list");
        }

        /// <summary>
        /// The room of the body's roomID when I am in it, else null.
        /// </summary>
        private static JsonData _Room(Session session, JsonData body)
        {
            JsonData room = OwnState.Find(_Rooms(session.Server.World), "roomID", OwnState.Int(body, "roomID"));
            return session.Account != null && room != null && OwnState.Find(room["players"], "charID", session.Account.CharId) != null ? room : null;
        }

        private static JsonData _RoomOf(World world, int charId)
        {
            foreach (JsonData room in _Rooms(world))
            {
                if (OwnState.Find(room["players"], "charID", charId) != null) return room;
            }
            return null;
        }

        /// <summary>
        /// {roomID, name, mode, hostID, needPassword, obMode, playerNum, obNum}.
        /// </summary>
        private static JsonData _Brief(JsonData room)
        {
            return OwnState.Obj("roomID", OwnState.Int(room, "roomID"), "name", OwnState.Str(room, "name"), "mode", OwnState.Int(room, "mode"),
                "hostID", OwnState.Int(room, "hostID"), "needPassword", OwnState.Str(room, "password").Length > 0, "obMode", 0,
                "playerNum", room["players"].Count, "obNum", 0);
        }

        /// <summary>
        /// The room as its member sees it: the brief, the seated players' cards and the member's friends.
        /// </summary>
        private static JsonData _Info(Session session, JsonData room, int result)
        {
            World world = session.Server.World;
            JsonData info = _Brief(room);
            info["result"] = result;
            JsonData players = World.NewArray();
            foreach (JsonData seat in room["players"])
            {
                JsonData card = _Card(world, OwnState.Int(seat, "charID")) ?? World.NewObject();
                players.Add(OwnState.Obj("teamID", OwnState.Int(seat, "teamID"), "seat", OwnState.Int(seat, "seat"), "charID", OwnState.Int(seat, "charID"),
                    "serverID", OwnState.Int(card, "serverID"), "name", OwnState.Str(card, "name"), "head", OwnState.Int(card, "head"),
                    "headFrame", OwnState.Int(card, "headFrame"), "country", OwnState.Int(card, "country"), "ready", OwnState.Bool(seat, "ready")));
            }
            info["players"] = players;
            JsonData friends = World.NewArray();
            foreach (int id in OwnState.Ints(OwnState.Own(session, "friends"), "list"))
            {
                JsonData card = _Card(world, id);
                if (card != null) friends.Add(card);
            }
            info["friends"] = friends;
            return info;
        }

        /// <summary>
        /// {charID, serverID, name, head, headFrame, country} of an account or of the seed's "players" (null when neither).
        /// </summary>
        private static JsonData _Card(World world, int charId)
        {
            Account account = world.FindChar(charId);
            if (account != null)
            {
                return OwnState.Obj("charID", charId, "serverID", OwnState.Int(account.Player, "serverId"), "name", OwnState.Str(account.Player, "charName"),
                    "head", OwnState.Int(account.Player, "charHead"), "headFrame", OwnState.Int(account.Player, "headFrame"), "country", OwnState.Int(account.Player, "charCountry"));
            }
            JsonData card = OwnState.Find(world.Section("players"), "charID", charId);
            return card == null ? null : OwnState.Obj("charID", charId, "serverID", OwnState.Int(card, "serverID"), "name", OwnState.Str(card, "name"),
                "head", OwnState.Int(card, "icon"), "headFrame", OwnState.Int(card, "headFrame"), "country", OwnState.Int(card, "country"));
        }

        /// <summary>
        /// Sends each member's connections the notice built for it.
        /// </summary>
        private static void _Tell(Server server, JsonData room, int msgId, Func<Session, JsonData> body, int except = 0)
        {
            foreach (JsonData seat in room["players"])
            {
                int charId = OwnState.Int(seat, "charID");
                if (charId == except) continue;
                foreach (Session member in OwnState.SessionsOf(server, charId)) member.Send(msgId, body(member));
            }
        }

        /// <summary>
        /// The first free seat of the emptier team, as {teamID, seat}; null when the room is full.
        /// </summary>
        private static JsonData _FreeSeat(JsonData room)
        {
            int mode = Math.Max(1, OwnState.Int(room, "mode"));
            int[] counts = new int[TEAM_COUNT];
            foreach (JsonData seat in room["players"]) counts[Math.Min(TEAM_COUNT - 1, Math.Max(0, OwnState.Int(seat, "teamID")))]++;
            int team = counts[1] < counts[0] ? 1 : 0;
            for (int t = 0; t < TEAM_COUNT; ++t, team = 1 - team)
            {
                for (int s = 0; s < mode; ++s)
                {
                    if (_At(room, team, s) == null && !OwnState.Ints(room, "closed").Contains(team * mode + s)) return OwnState.Obj("teamID", team, "seat", s);
                }
            }
            return null;
        }

        private static JsonData _At(JsonData room, int team, int seat)
        {
            foreach (JsonData one in room["players"])
            {
                if (OwnState.Int(one, "teamID") == team && OwnState.Int(one, "seat") == seat) return one;
            }
            return null;
        }

        /// <summary>
        /// {name, password, mode}: the room is made with me at its first seat (I leave the room I was in); 6701 answers
        /// with the room.
        /// </summary>
        private static void _OnCreate(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            World world = session.Server.World;
            _Leave(session, _RoomOf(world, session.Account.CharId), session.Account.CharId);
            JsonData section = world.Section("rooms");
            int id = OwnState.Int(section, "nextID");
            section["nextID"] = id + 1;
            JsonData players = World.NewArray();
            players.Add(OwnState.Obj("teamID", 0, "seat", 0, "charID", session.Account.CharId, "ready", false));
            JsonData room = OwnState.Obj("roomID", id, "name", OwnState.Str(body, "name"), "password", OwnState.Str(body, "password"),
                "mode", OwnState.Int(body, "mode"), "hostID", session.Account.CharId, "players", players);
            _Rooms(world).Add(room);
            session.Send(6701, _Info(session, room, 0));
        }

        /// <summary>
        /// {type}: {type, list[]}: every room, or (type 1) those my friends host.
        /// </summary>
        private static void _OnList(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int type = OwnState.Int(body, "type");
            List<int> friends = OwnState.Ints(OwnState.Own(session, "friends"), "list");
            JsonData list = World.NewArray();
            foreach (JsonData room in _Rooms(session.Server.World))
            {
                if (type != SRT_FRIEND || friends.Contains(OwnState.Int(room, "hostID"))) list.Add(_Brief(room));
            }
            session.Send(6702, OwnState.Obj("type", type, "list", list));
        }

        /// <summary>
        /// {roomID, password}: 6704 with the room (result 0), or result 1 (no such room, or a locked one asked without a
        /// password: needPassword), 3 (a wrong password) or 2 (full); the room is told (6705).
        /// </summary>
        private static void _OnJoin(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            World world = session.Server.World;
            JsonData room = OwnState.Find(_Rooms(world), "roomID", OwnState.Int(body, "roomID"));
            if (room != null && OwnState.Str(body, "password").Length > 0 && OwnState.Str(room, "password") != OwnState.Str(body, "password"))
            {
                session.Send(6704, OwnState.Obj("result", WRONG_PASSWORD, "needPassword", false));
                return;
            }
            if (room == null || OwnState.Str(room, "password") != OwnState.Str(body, "password"))
            {
                session.Send(6704, OwnState.Obj("result", 1, "needPassword", room != null));
                return;
            }
            if (OwnState.Find(room["players"], "charID", session.Account.CharId) == null)
            {
                JsonData seat = _FreeSeat(room);
                if (seat == null)
                {
                    session.Send(6704, OwnState.Obj("result", 2, "needPassword", false));
                    return;
                }
                _Leave(session, _RoomOf(world, session.Account.CharId), session.Account.CharId);
                seat["charID"] = session.Account.CharId;
                seat["ready"] = false;
                room["players"].Add(seat);
            }
            session.Send(6704, _Info(session, room, 0));
            _Tell(session.Server, room, MSG_ROOM_INFO, member => _Info(member, room, 0), session.Account.CharId);
        }

        /// <summary>
        /// {roomID, teamID, seat}: I move to the seat when it is free; the room is told (6712).
        /// </summary>
        private static void _OnChangePosition(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            int team = OwnState.Int(body, "teamID");
            int seat = OwnState.Int(body, "seat");
            if (room == null || team < 0 || team >= TEAM_COUNT || seat < 0 || seat >= OwnState.Int(room, "mode") || _At(room, team, seat) != null)
            {
                return;
            }
            JsonData me = OwnState.Find(room["players"], "charID", session.Account.CharId);
            me["teamID"] = team;
            me["seat"] = seat;
            JsonData notice = OwnState.Obj("charID", session.Account.CharId, "teamID", team, "seat", seat);
            _Tell(session.Server, room, MSG_SEAT_NOTIFY, member => notice);
        }

        /// <summary>
        /// {roomID, friendID (6707) or charID (6804)}: the friend's connections get the invite (6002: the room as team id, its password, the
        /// room mode of its size).
        /// </summary>
        private static void _OnInvite(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            if (room == null)
            {
                return;
            }
            int[] combatTypes = { 0, 5, 6, 7, 0, 8 };
            int mode = OwnState.Int(room, "mode");
            JsonData player = session.Account.Player;
            JsonData invite = OwnState.Obj("charId", session.Account.CharId, "name", OwnState.Str(player, "charName"), "icon", OwnState.Int(player, "charHead"),
                "headFrame", OwnState.Int(player, "headFrame"), "honor", OwnState.Int(player, "charHonorValue"), "teamID", OwnState.Int(room, "roomID"),
                "combatType", mode > 0 && mode < combatTypes.Length ? combatTypes[mode] : 0, "roomPassword", OwnState.Str(room, "password"),
                "teamMode", 0, "mapMode", 0);
            int friendID = body.ContainsKey("friendID") ? OwnState.Int(body, "friendID") : OwnState.Int(body, "charID");
            foreach (Session friend in OwnState.SessionsOf(session.Server, friendID)) friend.Send(MSG_INVITE_NOTIFY, invite);
        }

        /// <summary>
        /// {roomID}: {result (0 left, 1 not in it)}.
        /// </summary>
        private static void _OnQuit(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            session.Send(6709, OwnState.Obj("result", room == null ? 1 : 0));
            _Leave(session, room, session.Account == null ? 0 : session.Account.CharId);
        }

        /// <summary>
        /// The player leaves the room (a kick or a leave): the others are told (6712 with team -1, the whole room when
        /// the host changed); the room closes with its last player.
        /// </summary>
        private static void _Leave(Session session, JsonData room, int charId)
        {
            if (room == null || OwnState.RemoveAll(room, "players", p => OwnState.Int(p, "charID") == charId) == 0)
            {
                return;
            }
            Server server = session.Server;
            foreach (Session gone in OwnState.SessionsOf(server, charId))
            {
                if (gone != session) gone.Send(MSG_SEAT_NOTIFY, OwnState.Obj("charID", charId, "teamID", -1, "seat", 0));
            }
            if (room["players"].Count == 0)
            {
                OwnState.RemoveAll(server.World.Section("rooms"), "list", r => r == room);
                return;
            }
            JsonData notice = OwnState.Obj("charID", charId, "teamID", -1, "seat", 0);
            _Tell(server, room, MSG_SEAT_NOTIFY, member => notice);
            if (OwnState.Int(room, "hostID") == charId)
            {
                room["hostID"] = OwnState.Int(room["players"][0], "charID");
                _Tell(server, room, MSG_ROOM_INFO, member => _Info(member, room, 0));
            }
        }

        /// <summary>
        /// {roomID, ready}: my ready mark; the room is told (6705).
        /// </summary>
        private static void _OnReady(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            if (room == null)
            {
                return;
            }
            OwnState.Find(room["players"], "charID", session.Account.CharId)["ready"] = OwnState.Bool(body, "ready");
            _Tell(session.Server, room, MSG_ROOM_INFO, member => _Info(member, room, 0));
        }

        /// <summary>
        /// {roomID}: the room's players (by seat, each on his seat's team, as the battle seats them) are a match of the
        /// room's mode (its map and player modes from "matchModes", team mode ROOM); each is answered as a queue's match
        /// request is (1805, no wait).
        /// </summary>
        private static void _OnStartGame(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            if (room == null)
            {
                return;
            }
            List<JsonData> seats = new List<JsonData>();
            foreach (JsonData seat in room["players"]) seats.Add(seat);
            seats.Sort((a, b) => (OwnState.Int(a, "seat") * TEAM_COUNT + OwnState.Int(a, "teamID")).CompareTo(OwnState.Int(b, "seat") * TEAM_COUNT + OwnState.Int(b, "teamID")));
            List<Session> players = new List<Session>();
            List<int> sides = new List<int>();
            foreach (JsonData seat in seats)
            {
                Session player = OwnState.SessionsOf(session.Server, OwnState.Int(seat, "charID")).Find(s => s.Values.ContainsKey("combatLoginSign"));
                if (player == null) continue;
                players.Add(player);
                sides.Add(OwnState.Int(seat, "teamID"));
            }
            JsonData modes = World.Copy(session.Server.World.Section("rooms")["matchModes"][OwnState.Int(room, "mode").ToString()]);
            modes["teamMode"] = TEAM_MODE_ROOM;
            // Each player's match request, the room's start, is answered as a queue's (no wait), before the match.
            foreach (Session player in players) player.Send(1805, OwnState.Obj("result", 0, "waitTime", 0));
            MatchHandlers.Start(session.Server, players, sides, modes.ToJson());
        }

        /// <summary>
        /// {roomID, hostID, slots[]: {position, name, ready, state, memberID}} for every position of both teams.
        /// </summary>
        private static JsonData _Slots(World world, JsonData room)
        {
            int mode = Math.Max(1, OwnState.Int(room, "mode"));
            List<int> closed = OwnState.Ints(room, "closed");
            JsonData slots = World.NewArray();
            for (int position = 0; position < TEAM_COUNT * mode; ++position)
            {
                JsonData seat = _At(room, position / mode, position % mode);
                slots.Add(OwnState.Obj("position", position, "name", seat == null ? string.Empty : OwnState.Str(world.FindChar(OwnState.Int(seat, "charID")).Player, "charName"),
                    "ready", OwnState.Bool(seat, "ready") ? 1 : 0, "state", closed.Contains(position) ? POSITION_DISABLE : 0,
                    "memberID", (long)OwnState.Int(seat, "charID")));
            }
            return OwnState.Obj("roomID", OwnState.Int(room, "roomID"), "hostID", (long)OwnState.Int(room, "hostID"), "slots", slots);
        }

        /// <summary>
        /// {roomID, position, state}: a free position is closed (state 1) or opened (0); the room is told (6801).
        /// </summary>
        private static void _OnPositionState(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            int mode = room == null ? 0 : Math.Max(1, OwnState.Int(room, "mode"));
            int position = OwnState.Int(body, "position");
            if (room == null || position < 0 || position >= TEAM_COUNT * mode || _At(room, position / mode, position % mode) != null)
            {
                return;
            }
            List<int> closed = OwnState.Ints(room, "closed");
            closed.Remove(position);
            if (OwnState.Int(body, "state") == POSITION_DISABLE)
            {
                closed.Add(position);
            }
            room["closed"] = OwnState.IntArray(closed);
            _Tell(session.Server, room, MSG_ROOM_SLOTS, member => _Slots(session.Server.World, room));
        }

        /// <summary>
        /// {roomID, memberID}: the member leaves the room; the others are told the seat (6712) and the slots (6801).
        /// </summary>
        private static void _OnKickout(Session session, JsonData body)
        {
            JsonData room = _Room(session, body);
            _Leave(session, room, (int)OwnState.Long(body, "memberID"));
            if (room != null && room["players"].Count > 0)
            {
                _Tell(session.Server, room, MSG_ROOM_SLOTS, member => _Slots(session.Server.World, room));
            }
        }
    }
}