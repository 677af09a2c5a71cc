// Stand-in for the game's servers, which are not in the repo: the game server's ban-pick before a battle.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Ban-pick of a match whose map mode has one (Begin): every player gets the seats (8201 {myTeam, players[]:
    /// {charID, seat, team (1 or 2, as the battle numbers them), heroID, confirm, ownHeroes[], and the seat's player as
    /// the battle's init tells him: name, country, headFrame, corpsName?, corpsIcon?, corpsServer?}, finalCountdown}; a
    /// seat no player takes is a robot's, its char as the battle numbers it, its pick locked); the teams then ban in
    /// turn, one banner at a time (8204 {charID, limit}), then all pick at once (8205 {players[]: those who have not
    /// locked a pick, limit};
    /// an empty list ends the ban-pick). A choice (8202 {ban, heroID}) and a lock (8203) of the player whose turn it is
    /// are told to the match (8207 {ban, charID, heroID, confirm}); a locked ban goes to the banned list (8206
    /// {heroes[]}); a pick of a banned hero or of one another seat holds is refused, told as the chooser's seat as it stands
    /// (8207); a stand-in's pick of a hero banned goes to another (8207). A ban whose limit passes goes on without the
    /// lock; when the picks' limit passes, the picks not locked are locked as they are (8207), each the player's hero. The
    /// refresh (8208) sends the whole state again.
    /// A team's stand-in players (GroupHandlers: a team's players with no connection) take seats after its players on
    /// their side, their picks locked: the seed's memberHeroes in turn, all of which they own. A player asks a teammate
    /// to swap picks (8209 {charID: the teammate, swapType 1, or 2 withdrawn}: answered {applyCharID, dealCharID,
    /// swapType}, told to the team as 8211 {applyCharID, dealCharID, swapType}); the teammate agrees (3) or refuses (4)
    /// (8210 {charID: the one who asked, swapType}: answered as 8210 to him, told to the rest of the team as 8211; agreed,
    /// the two seats' picks change places, both told to the others as their seats, 8207); a stand-in teammate agrees
    /// after a moment.
    /// Seed section "banPick": {mapModes[], bansPerTeam, banSeconds, selectSeconds, finalCountdown, memberHeroes[]}.
    /// </summary>
    public class BanPickHandlers : IHandlers
    {
        private const int MSG_BANPICK_INFO = 8201;
        private const int MSG_BAN_OPERATOR = 8204;
        private const int MSG_SEL_OPERATORS = 8205;
        private const int MSG_ALL_BAN_LIST = 8206;
        private const int MSG_SEAT_STATE = 8207;
        private const int MSG_APPLY_SWAP = 8209;
        private const int MSG_DEAL_SWAP = 8210;
        private const int MSG_SWAP_NOTIFY = 8211;
        private const int SWAP_REQUEST = 1;
        private const int SWAP_AGREE = 3;
        private const int SWAP_ANSWER_MS = 500;

        /// <summary>One match's ban-pick: its seats, the banners' order, the banned heroes and the turn.</summary>
        private class BanPick
        {
            public List<Session> Players;
            public readonly Dictionary<Session, JsonData> Seats = new Dictionary<Session, JsonData>();
            public readonly List<Session> Banners = new List<Session>();
            public readonly List<int> Banned = new List<int>();
            /// <summary>The seats of the robots that fill the teams and of the teams' stand-in players.</summary>
            public readonly List<JsonData> Robots = new List<JsonData>();
            public JsonData Seed;
            /// <summary>The banner's index in Banners while the bans go on; Banners.Count once the picks began.</summary>
            public int Turn;
            public int BanHero;
        }

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 8202, (s, b) => _OnChoice(s, b, false));
            server.Handlers.On(ServerKind.Game, 8203, (s, b) => _OnChoice(s, b, true));
            server.Handlers.On(ServerKind.Game, 8208, _OnRefresh);
            server.Handlers.On(ServerKind.Game, MSG_APPLY_SWAP, _OnApplySwap);
            server.Handlers.On(ServerKind.Game, MSG_DEAL_SWAP, (s, b) => _OnDealSwap(s, OwnState.Int(b, "charID"), s.Account == null ? 0 : s.Account.CharId, OwnState.Int(b, "swapType")));
        }

        /// <summary>
        /// The match was found: when its map mode has a ban-pick, its players take the seats of their sides in their
        /// order (as the battle seats them), are told them and the first banner.
        /// </summary>
        public static void Begin(Server server, MatchHandlers.Match match)
        {
            List<Session> players = match.Players;
            foreach (Session player in players) player.Values.Remove("banPick");
            JsonData seed = server.World.Section("banPick");
            JsonData modes = JsonMapper.ToObject((string)players[0].Values["matchModes"]);
            if (seed == null || !HallPlayers.Has(seed["mapModes"], (int)modes["mapMode"]))
            {
                return;
            }
            BanPick pick = new BanPick();
            pick.Players = players;
            pick.Seed = seed;
            for (int i = 0; i < players.Count; ++i)
            {
                JsonData own = World.NewArray();
                foreach (JsonData owned in OwnState.List(players[i].Account.Player, "owned"))
                {
                    if (OwnState.Int(owned, "type") == 1) own.Add(OwnState.Int(owned, "id"));
                }
                pick.Seats[players[i]] = CombatBattleHandlers.Player(OwnState.Obj("charID", players[i].Account.CharId, "seat", match.Seat(players[i]),
                    "team", match.Side(players[i]), "heroID", 0, "confirm", false, "ownHeroes", own), server.World, players[i].Account.CharId);
                players[i].Values["banPick"] = pick;
            }
            // The teams' stand-in players sit after its players on their side; the seats no one takes are the robots'
            // the battle fills (their chars the battle's, CombatBattleHandlers.RobotChar, their pick made).
            pick.Robots.AddRange(match.StandIns);
            for (int team = 0; team < 2; ++team)
            {
                for (int seat = match.Sides.FindAll(s => s == team).Count + match.StandIns.FindAll(m => (int)m["team"] == team).Count; seat < OwnState.Int(modes, "playerMode"); ++seat)
                {
                    int robot = CombatBattleHandlers.RobotChar(server.World, team, seat);
                    pick.Robots.Add(CombatBattleHandlers.Player(OwnState.Obj("charID", robot, "seat", seat, "team", team, "heroID", 0,
                        "confirm", true, "ownHeroes", World.NewArray()), server.World, robot));
                }
            }
            // The teams ban in turn, each seat after seat, bansPerTeam times a team.
            for (int ban = 0; ban < 2 * (int)seed["bansPerTeam"]; ++ban)
            {
                List<Session> team = players.FindAll(p => (int)pick.Seats[p]["team"] == ban % 2);
                if (team.Count > 0) pick.Banners.Add(team[(ban / 2) % team.Count]);
            }
            foreach (Session player in players) player.Send(MSG_BANPICK_INFO, _Info(pick, player));
            _NextTurn(server, pick, 0);
        }

        private static JsonData _Info(BanPick pick, Session player)
        {
            List<JsonData> all = new List<JsonData>();
            foreach (Session one in pick.Players) all.Add(pick.Seats[one]);
            all.AddRange(pick.Robots);
            // The seats hold the match's sides (0 or 1); they are told as the battle numbers its teams, 1 and 2.
            JsonData seats = World.NewArray();
            foreach (JsonData seat in all)
            {
                JsonData told = World.Copy(seat);
                told["team"] = (int)seat["team"] + 1;
                seats.Add(told);
            }
            return OwnState.Obj("myTeam", (int)pick.Seats[player]["team"] + 1, "players", seats, "finalCountdown", (int)pick.Seed["finalCountdown"]);
        }

        /// <summary>
        /// The turn goes to that banner (the picks once the banners are done); a turn that is still the same when its
        /// limit passes goes on.
        /// </summary>
        private static void _NextTurn(Server server, BanPick pick, int turn)
        {
            pick.Turn = turn;
            pick.BanHero = 0;
            _TellTurn(pick, pick.Players);
            int limit = (int)pick.Seed[turn < pick.Banners.Count ? "banSeconds" : "selectSeconds"];
            server.After(limit * 1000, () =>
            {
                if (pick.Turn == turn && turn < pick.Banners.Count) _NextTurn(server, pick, turn + 1);
                else if (pick.Turn == turn) _EndPicks(pick);
            });
        }

        private static void _TellTurn(BanPick pick, List<Session> to)
        {
            JsonData notice;
            if (pick.Turn < pick.Banners.Count)
            {
                notice = OwnState.Obj("charID", pick.Banners[pick.Turn].Account.CharId, "limit", (int)pick.Seed["banSeconds"]);
                foreach (Session player in to) player.Send(MSG_BAN_OPERATOR, notice);
                return;
            }
            JsonData pickers = World.NewArray();
            foreach (Session one in pick.Players)
            {
                if (!(bool)pick.Seats[one]["confirm"]) pickers.Add(one.Account.CharId);
            }
            notice = OwnState.Obj("players", pickers, "limit", pickers.Count == 0 ? 0 : (int)pick.Seed["selectSeconds"]);
            foreach (Session player in to) player.Send(MSG_SEL_OPERATORS, notice);
        }

        /// <summary>
        /// The picks' limit passed: those who have not locked one are locked as they are (the battle's hero), and the
        /// match is told each of them (8207) and the end.
        /// </summary>
        private static void _EndPicks(BanPick pick)
        {
            foreach (Session one in pick.Players)
            {
                if ((bool)pick.Seats[one]["confirm"]) continue;
                pick.Seats[one]["confirm"] = true;
                one.Values["heroId"] = (int)pick.Seats[one]["heroID"];
                JsonData notice = OwnState.Obj("ban", false, "charID", one.Account.CharId, "heroID", (int)pick.Seats[one]["heroID"], "confirm", true);
                foreach (Session player in pick.Players) player.Send(MSG_SEAT_STATE, notice);
            }
            pick.Turn = pick.Banners.Count + 1;
            _TellTurn(pick, pick.Players);
        }

        /// <summary>
        /// {ban, heroID}: the choice (or, locked, the decision) of the banner whose turn it is, or of a player who has
        /// not locked his pick while the picks go on; the match is told the seat's state. A pick of a banned hero or of
        /// one another seat holds is refused: the chooser is told his seat as it stands.
        /// </summary>
        private static void _OnChoice(Session session, JsonData body, bool confirm)
        {
            BanPick pick = session.Values.ContainsKey("banPick") ? (BanPick)session.Values["banPick"] : null;
            bool ban = OwnState.Bool(body, "ban");
            int heroID = OwnState.Int(body, "heroID");
            bool banning = pick != null && pick.Turn < pick.Banners.Count;
            if (pick == null || ban != banning || (ban ? pick.Banners[pick.Turn] != session : (bool)pick.Seats[session]["confirm"]))
            {
                return;
            }
            List<JsonData> seats = new List<JsonData>(pick.Seats.Values);
            seats.AddRange(pick.Robots);
            if (!ban && heroID != 0 && (pick.Banned.Contains(heroID) || seats.Exists(s => s != pick.Seats[session] && (int)s["heroID"] == heroID)))
            {
                // Refused: he is told his seat as it stands, which his choice had changed on his screen.
                session.Send(MSG_SEAT_STATE, OwnState.Obj("ban", false, "charID", session.Account.CharId, "heroID", (int)pick.Seats[session]["heroID"], "confirm", false));
                return;
            }
            if (ban)
            {
                pick.BanHero = heroID;
            }
            else
            {
                pick.Seats[session]["heroID"] = heroID;
                pick.Seats[session]["confirm"] = confirm;
                if (confirm) session.Values["heroId"] = heroID;
            }
            JsonData notice = OwnState.Obj("ban", ban, "charID", session.Account.CharId, "heroID", heroID, "confirm", confirm);
            foreach (Session player in pick.Players) player.Send(MSG_SEAT_STATE, notice);
            if (!confirm)
            {
                return;
            }
            if (ban)
            {
                // A ban locked with no hero chosen bans none.
                if (heroID != 0) pick.Banned.Add(heroID);
                JsonData banned = OwnState.Obj("heroes", OwnState.IntArray(pick.Banned));
                foreach (Session player in pick.Players) player.Send(MSG_ALL_BAN_LIST, banned);
                // A stand-in's pick (locked when the match was found) of the hero banned now is his first hero no seat
                // holds nor is banned, told to the match as his seat.
                foreach (JsonData member in pick.Robots.FindAll(m => heroID != 0 && (int)m["heroID"] == heroID))
                {
                    member["heroID"] = OwnState.Ints(member, "ownHeroes").Find(h => !pick.Banned.Contains(h) && !seats.Exists(s => (int)s["heroID"] == h));
                    JsonData seat = OwnState.Obj("ban", false, "charID", (int)member["charID"], "heroID", (int)member["heroID"], "confirm", true);
                    foreach (Session player in pick.Players) player.Send(MSG_SEAT_STATE, seat);
                }
                _NextTurn(session.Server, pick, pick.Turn + 1);
                return;
            }
            _TellTurn(pick, pick.Players);
            if (pick.Players.TrueForAll(p => (bool)pick.Seats[p]["confirm"]))
            {
                pick.Turn = pick.Banners.Count + 1;
            }
        }

        /// <summary>
        /// The seats of the match's teams' stand-in players (GroupHandlers: a team's players with no connection), each
        /// once: after the players of his side, while it has room for that many players, his pick locked: the seed's
        /// memberHeroes in turn, all of which he owns; each seat tells him as the battle's init does
        /// (CombatBattleHandlers.Player). The hero selection and the battle seat them there too.
        /// </summary>
        public static List<JsonData> StandIns(Server server, MatchHandlers.Match match, int playerMode)
        {
            List<JsonData> members = new List<JsonData>();
            int[] taken = { match.Sides.FindAll(s => s == 0).Count, match.Sides.FindAll(s => s == 1).Count };
            JsonData heroes = OwnState.List(server.World.Section("banPick"), "memberHeroes");
            foreach (Session player in match.Players)
            {
                int team = match.Side(player);
                foreach (int member in GroupHandlers.Players(GroupHandlers.Team(player)))
                {
                    if (OwnState.SessionsOf(server, member).Count > 0 || taken[team] >= playerMode || members.Exists(m => (int)m["charID"] == member)) continue;
                    int hero = heroes.Count == 0 ? 0 : (int)heroes[members.Count % heroes.Count];
                    members.Add(CombatBattleHandlers.Player(OwnState.Obj("charID", member, "seat", taken[team]++, "team", team, "heroID", hero,
                        "confirm", true, "ownHeroes", World.Copy(heroes)), server.World, member));
                }
            }
            return members;
        }

        /// <summary>The heroes banned in that player's ban-pick (none when his match has none).</summary>
        public static List<int> Banned(Session player)
        {
            return player.Values.ContainsKey("banPick") ? ((BanPick)player.Values["banPick"]).Banned : new List<int>();
        }

        /// <summary>The seat of that char id in the ban-pick (a player's or a stand-in's), else null.</summary>
        private static JsonData _Seat(BanPick pick, int charId)
        {
            foreach (JsonData seat in pick.Seats.Values) if ((int)seat["charID"] == charId) return seat;
            foreach (JsonData seat in pick.Robots) if (charId != 0 && (int)seat["charID"] == charId) return seat;
            return null;
        }

        /// <summary>The team's players but the one of that char id are told of the swap.</summary>
        private static void _TellTeam(BanPick pick, int team, int but, JsonData notice)
        {
            foreach (Session player in pick.Players)
            {
                if ((int)pick.Seats[player]["team"] == team && player.Account.CharId != but) player.Send(MSG_SWAP_NOTIFY, notice);
            }
        }

        /// <summary>
        /// {charID, swapType}: my swap request to a teammate (or its withdrawal), once both have locked their picks; a
        /// stand-in teammate agrees after a moment.
        /// </summary>
        private static void _OnApplySwap(Session session, JsonData body)
        {
            BanPick pick = session.Values.ContainsKey("banPick") ? (BanPick)session.Values["banPick"] : null;
            JsonData mine = pick == null ? null : pick.Seats[session];
            JsonData other = pick == null ? null : _Seat(pick, OwnState.Int(body, "charID"));
            if (other == null || other == mine || (int)other["team"] != (int)mine["team"] || !(bool)mine["confirm"] || !(bool)other["confirm"])
            {
                return;
            }
            int apply = session.Account.CharId;
            int deal = (int)other["charID"];
            JsonData notice = OwnState.Obj("applyCharID", apply, "dealCharID", deal, "swapType", OwnState.Int(body, "swapType"));
            session.Send(MSG_APPLY_SWAP, notice);
            _TellTeam(pick, (int)mine["team"], 0, notice);
            if (OwnState.Int(body, "swapType") == SWAP_REQUEST && OwnState.SessionsOf(session.Server, deal).Count == 0)
            {
                session.Server.After(SWAP_ANSWER_MS, () => _OnDealSwap(session, apply, deal, SWAP_AGREE));
            }
        }

        /// <summary>
        /// The teammate's answer (agreed: the two picks change places), told to him (8210, when he is a player) and to
        /// the team; the two new picks are told to the others as their seats.
        /// </summary>
        private static void _OnDealSwap(Session session, int apply, int deal, int swapType)
        {
            BanPick pick = session.Values.ContainsKey("banPick") ? (BanPick)session.Values["banPick"] : null;
            JsonData applySeat = pick == null ? null : _Seat(pick, apply);
            JsonData dealSeat = pick == null ? null : _Seat(pick, deal);
            if (applySeat == null || dealSeat == null || (int)applySeat["team"] != (int)dealSeat["team"])
            {
                return;
            }
            JsonData notice = OwnState.Obj("applyCharID", apply, "dealCharID", deal, "swapType", swapType);
            if (swapType == SWAP_AGREE)
            {
                int hero = (int)applySeat["heroID"];
                applySeat["heroID"] = (int)dealSeat["heroID"];
                dealSeat["heroID"] = hero;
                foreach (Session player in pick.Players)
                {
                    int charId = player.Account.CharId;
                    if (charId == apply || charId == deal) player.Values["heroId"] = (int)pick.Seats[player]["heroID"];
                }
            }
            foreach (Session player in OwnState.SessionsOf(session.Server, deal)) player.Send(MSG_DEAL_SWAP, notice);
            _TellTeam(pick, (int)dealSeat["team"], deal, notice);
            if (swapType == SWAP_AGREE)
            {
                foreach (JsonData changed in new JsonData[] { applySeat, dealSeat })
                {
                    JsonData seat = OwnState.Obj("ban", false, "charID", (int)changed["charID"], "heroID", (int)changed["heroID"], "confirm", true);
                    foreach (Session player in pick.Players)
                    {
                        if (player.Account.CharId != deal) player.Send(MSG_SEAT_STATE, seat);
                    }
                }
            }
        }

        /// <summary>
        /// {}: the seats (8201), the banned heroes (8206), the turn (8204 or 8205) and the banner's choice not yet
        /// locked (8207).
        /// </summary>
        private static void _OnRefresh(Session session, JsonData body)
        {
            BanPick pick = session.Values.ContainsKey("banPick") ? (BanPick)session.Values["banPick"] : null;
            if (pick == null)
            {
                return;
            }
            session.Send(MSG_BANPICK_INFO, _Info(pick, session));
            session.Send(MSG_ALL_BAN_LIST, OwnState.Obj("heroes", OwnState.IntArray(pick.Banned)));
            _TellTurn(pick, new List<Session> { session });
            if (pick.Turn < pick.Banners.Count && pick.BanHero != 0)
            {
                session.Send(MSG_SEAT_STATE, OwnState.Obj("ban", true, "charID", pick.Banners[pick.Turn].Account.CharId, "heroID", pick.BanHero, "confirm", false));
            }
        }
    }
}
