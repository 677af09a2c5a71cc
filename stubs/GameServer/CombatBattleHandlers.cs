// Stand-in for the game's servers, which are not in the repo: the combat server's battle. It computes nothing of a
// battle (the clients simulate it): it sends the battle's start and relays the players' requests.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The battle of a match whose prepare phase ended (Begin): the battle's init (3101 {team, map, mode, teams}: each
    /// player's char, name, country, head frame and corps), the units to spawn (3104 {actor, role, point, team, owner,
    /// char}; a seat with no player is a robot's hero, or the hero of the team's stand-in player who sits there in the
    /// match, "ai" naming the AI its clients drive it with), the start (3102),
    /// the time each second (3103: 7200 less the seconds run, as the clients' clocks read it) and a creep wave (3104)
    /// every waveSeconds. The players' requests go to all of the
    /// battle's players: the move/attack action (3014 → 3118), a skill (3001, echoed as 3001), a skill's level-up, a
    /// summoner effect, an item's use, a buy and a sale in the battle shop (3003-3007, each echoed; a ward's use also
    /// spawns a ward, wardRole, where it is placed: 3104 with x, z), the surrender proposal (3009 → 3111) and vote
    /// (3010 → 3112); a quick-chat word (3015, with its sender's char) to the sender's team, a ping (3016) to his
    /// teammates, the ask for a hero's attributes (3008) back to its sender. The end (3113 {win, mvp, values,
    /// firstWin, mvpGold, heroExp}) comes when a client reports a base destroyed (3013 with the base as actor; actor 0
    /// is its player quitting) or a team's players all agree to surrender; its MVP is the winning team's first player.
    /// Seed section "battle": {map, mode, heroRole, robotRole, robotName, robotChar (the char number of a robot's first
    /// seat), wardRole, voteSeconds, waveSeconds, creepRole, creepsPerWave, creepPoint, units:[{role, point}] (a team's
    /// number is added to each point; heroes stand on point 0 + team)}.
    /// A player's hero is the one he picked in the hero selection (HeroSelectHandlers.Picked), its spawn holding the
    /// skin he picked for it (HeroSelectHandlers.Skin: "skin") and the weapon he keeps for it (7002: "weapon"); a player
    /// who picked none and a robot take heroRole (robotRole) when no one of the battle holds it, else a member hero no
    /// one holds, else one his team doesn't, none banned in its ban-pick (_Free); a
    /// watcher who comes once the battle runs is sent its start as its players were (Watch). A revive bought (Relive)
    /// is told as 3106 {actor}; the end's values (with the seconds run, 1002) and award lines are each
    /// player's (AwardHandlers.BattleEnded), and the
    /// battle joins each player's history (ProfileHandlers.BattlePlayed). What its players are sent is recorded, and kept
    /// as the battle's record when it ends (RecordHandlers.Keep).
    /// </summary>
    public class CombatBattleHandlers : IHandlers
    {
        /// <summary>One battle: its combat sessions with their teams and heroes, and the units it spawned.</summary>
        private class Battle
        {
            public readonly List<Session> Combat = new List<Session>();
            public readonly Dictionary<int, int> UnitTeams = new Dictionary<int, int>();
            public readonly HashSet<int> Agreed = new HashSet<int>();
            /// <summary>The init (3101) without its receiver's team, and every unit spawned so far (3104).</summary>
            public readonly JsonData Init = World.NewObject();
            public readonly List<JsonData> Spawned = new List<JsonData>();
            public int NextActor = 1;
            public int Time;
            public bool Over;
            /// <summary>The notices its players were sent, kept as its record once it ends.</summary>
            public readonly RecordHandlers.Recording Record = new RecordHandlers.Recording();
            public string ClientVersion;
        }

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Combat, 3014, (s, b) => _Relay(s, b, 3118));
            server.Handlers.On(ServerKind.Combat, 3001, (s, b) => _Relay(s, b, 3001));
            // A skill's level-up, a summoner effect, an item's use, a buy and a sale in the battle shop, echoed.
            foreach (int request in new int[] { 3003, 3004, 3006, 3007 })
            {
                server.Handlers.On(ServerKind.Combat, request, (s, b) => _Relay(s, b, request));
            }
            server.Handlers.On(ServerKind.Combat, 3005, _OnUseItem);
            // A quick-chat word (with its sender's char) to his team, and a ping to his teammates.
            server.Handlers.On(ServerKind.Combat, 3015, (s, b) =>
            {
                b["char"] = s.Account != null ? s.Account.CharId : 0;
                _RelayTeam(s, b, 3015, true);
            });
            server.Handlers.On(ServerKind.Combat, 3016, (s, b) => _RelayTeam(s, b, 3016, false));
            // A player's ask for his hero's attributes goes back to him: his client runs the battle that holds them.
            server.Handlers.On(ServerKind.Combat, 3008, (s, b) =>
            {
                if (_BattleOf(s) != null && !_BattleOf(s).Over)
                    s.Send(3008, b);
            });
            server.Handlers.On(ServerKind.Combat, 3009, _OnPropose);
            server.Handlers.On(ServerKind.Combat, 3010, _OnVote);
            server.Handlers.On(ServerKind.Combat, 3013, _OnQuit);
        }

        /// <summary>
        /// The match's prepare phase ended: its players get the battle's init, its units and its start; the clock runs.
        /// </summary>
        public static void Begin(Server server, MatchHandlers.Match match)
        {
            JsonData seed = server.World.Section("battle");
            JsonData modes = JsonMapper.ToObject((string)match.Players[0].Values["matchModes"]);
            int seats = System.Math.Max(1, (int)modes["playerMode"]);
            Battle battle = new Battle();
            foreach (Session combat in match.Combat)
            {
                // A connection that logged in more than once is one player.
                if (!battle.Combat.Contains(combat))
                    battle.Combat.Add(combat);
            }
            JsonData teams = World.NewArray();
            List<JsonData> spawns = battle.Spawned;
            List<int> held = match.Players.ConvertAll(HeroSelectHandlers.Picked);
            held.AddRange(match.StandIns.ConvertAll(m => (int)m["heroID"]));
            List<int> banned = BanPickHandlers.Banned(match.Players[0]);
            for (int team = 1; team <= 2; ++team)
            {
                JsonData chars = World.NewArray();
                List<int> teamHeld = new List<int>();
                for (int seat = 0; seat < seats; ++seat)
                {
                    // Players take the seats of their sides in their order; a seat with none is a team's stand-in
                    // player's (the match's), else a robot's (RobotChar).
                    Session player = match.At(team - 1, seat);
                    Session combat = player == null ? null : match.Combat.Find(c => c.Account == player.Account);
                    JsonData member = player == null ? match.StandIns.Find(m => (int)m["team"] == team - 1 && (int)m["seat"] == seat) : null;
                    JsonData ch = World.NewObject();
                    ch["char"] = player != null ? player.Account.CharId : member != null ? (int)member["charID"] : RobotChar(server.World, team - 1, seat);
                    chars.Add(Player(ch, server.World, (int)ch["char"]));
                    int picked = player != null ? HeroSelectHandlers.Picked(player) : member != null ? (int)member["heroID"] : 0;
                    if (picked == 0) held.Add(picked = _Free(server.World, held, teamHeld, banned, player != null ? (int)seed["heroRole"] : (int)seed["robotRole"]));
                    teamHeld.Add(picked);
                    JsonData hero = _Unit(battle, picked, team, team);
                    hero["char"] = ch["char"];
                    // The skin he picked for it, told as a server tells the seats' heroes (the init's seat too).
                    int skin = player != null ? HeroSelectHandlers.Skin(player, (int)hero["role"]) : 0;
                    if (skin != 0) hero["skin"] = skin;
                    // And the weapon he keeps for that hero, none when none kept.
                    JsonData weapons = player != null ? OwnState.Own(player, "weapons") : null;
                    int weapon = weapons != null && weapons.ContainsKey("heroWeapons") ? OwnState.Int(weapons["heroWeapons"], hero["role"].ToString()) : 0;
                    if (weapon != 0) hero["weapon"] = weapon;
                    ch["heroID"] = picked;
                    ch["skin"] = skin;
                    ch["weapon"] = weapon;
                    if (player == null)
                        hero["ai"] = seed["robotName"];
                    spawns.Add(hero);
                    if (combat != null)
                    {
                        combat.Values["battle"] = battle;
                        combat.Values["team"] = team;
                        combat.Values["hero"] = (int)hero["actor"];
                    }
                }
                JsonData entry = World.NewObject();
                entry["team"] = team;
                entry["chars"] = chars;
                teams.Add(entry);
                foreach (JsonData unit in seed["units"])
                    spawns.Add(_Unit(battle, (int)unit["role"], (int)unit["point"] + team, team));
            }
            battle.Init["map"] = seed["map"];
            battle.Init["mode"] = seed["mode"];
            battle.Init["teams"] = teams;
            // Its record starts as a watcher's start does (team 0).
            JsonData recordedInit = World.Copy(battle.Init);
            recordedInit["team"] = 0;
            battle.Record.Add(0, 3101, recordedInit);
            foreach (JsonData spawn in battle.Spawned) battle.Record.Add(0, 3104, spawn);
            battle.Record.Add(0, 3102, World.NewObject());
            battle.ClientVersion = OwnState.Str(match.Players[0].Account.Player, "clientVersion");
            foreach (Session combat in battle.Combat) _SendStart(battle, combat);
            WatchHandlers.Started(server, match);
            _Tick(server, battle);
        }

        /// <summary>
        /// The hero of a seat with no pick: that role when no one of the battle holds it nor its ban-pick banned it, else
        /// the first of the teams' member heroes (banPick memberHeroes) not banned that no one holds; when they are all
        /// held (a 5v5's ten seats), the first its own team doesn't hold (teamHeld, its seats before it); that role when
        /// its team holds them all.
        /// </summary>
        private static int _Free(World world, List<int> held, List<int> teamHeld, List<int> banned, int role)
        {
            List<int> heroes = OwnState.Ints(world.Section("banPick"), "memberHeroes").FindAll(h => !banned.Contains(h));
            int free = heroes.Find(h => !held.Contains(h));
            if (free == 0) free = heroes.Find(h => !teamHeld.Contains(h));
            return (held.Contains(role) || banned.Contains(role)) && free != 0 ? free : role;
        }

        /// <summary>The char of the robot at that seat of that side (0 or 1): robotChar + seat * 2 + side.</summary>
        public static int RobotChar(World world, int side, int seat)
        {
            return (int)world.Section("battle")["robotChar"] + seat * 2 + side;
        }

        /// <summary>
        /// A match's player as his seat tells him (the battle's init, the ban-pick's seats), added to it: his name, flag,
        /// head frame and corps (its name, icon and server), as the ban-pick, the loading, the HUD and the end show; a
        /// char no player has is a robot's, named robotName.
        /// </summary>
        public static JsonData Player(JsonData seat, World world, int charId)
        {
            JsonData card = HallPlayers.Card(world, charId);
            seat["name"] = card == null ? (string)world.Section("battle")["robotName"] : OwnState.Str(card, "name");
            seat["country"] = OwnState.Int(card, "country");
            seat["headFrame"] = OwnState.Int(card, "headFrame");
            JsonData corps = CorpsHandlers.CorpsOf(world, charId);
            if (corps != null)
            {
                seat["corpsName"] = corps["name"];
                seat["corpsIcon"] = corps["iconID"];
                seat["corpsServer"] = corps["serverID"];
            }
            return seat;
        }

        /// <summary>
        /// A watcher's combat session follows the running battle of that player: he is sent its start as its players
        /// were (init, the units spawned so far, start) and the time it reached; its actions are relayed to him too.
        /// </summary>
        public static void Watch(Session watcher, Session player)
        {
            Battle battle = _BattleOf(player);
            if (battle == null || battle.Over)
                return;
            watcher.Values["battle"] = battle;
            battle.Combat.Add(watcher);
            _SendStart(battle, watcher);
            JsonData time = World.NewObject();
            time["time"] = 7200 - System.Math.Max(0, battle.Time - 1);
            watcher.Send(3103, time);
        }

        /// <summary>
        /// The battle's start to one of its sessions: the init with his team (0 for a watcher), the units, the start.
        /// </summary>
        private static void _SendStart(Battle battle, Session combat)
        {
            JsonData init = World.Copy(battle.Init);
            init["team"] = combat.Values.ContainsKey("team") ? (int)combat.Values["team"] : 1;
            combat.Send(3101, init);
            foreach (JsonData spawn in battle.Spawned) combat.Send(3104, spawn);
            combat.Send(3102, World.NewObject());
        }

        /// <summary>
        /// The combat session of that game session's player in a running battle he fights in, null when none.
        /// </summary>
        public static Session Fighter(Session game)
        {
            return game.Server.Sessions(ServerKind.Combat).Find(c => c.Account == game.Account && _BattleOf(c) != null
                && !_BattleOf(c).Over && IsFighter(c));
        }

        /// <summary>
        /// The combat session fights in its battle (a player's hero is his), not a watcher's.
        /// </summary>
        public static bool IsFighter(Session combat)
        {
            return combat.Values.ContainsKey("hero") && (int)combat.Values["hero"] != 0;
        }

        /// <summary>
        /// That fighter's hero revives now, told to all of the battle's players (3106 {actor}).
        /// </summary>
        public static void Relive(Session fighter)
        {
            JsonData relive = World.NewObject();
            relive["actor"] = (int)fighter.Values["hero"];
            _SendAll(_BattleOf(fighter), 3106, relive);
        }

        private static JsonData _Unit(Battle battle, int role, int point, int team)
        {
            JsonData unit = World.NewObject();
            unit["actor"] = battle.NextActor++;
            unit["role"] = role;
            unit["point"] = point;
            unit["team"] = team;
            unit["owner"] = 0;
            unit["char"] = 0;
            battle.UnitTeams[(int)unit["actor"]] = team;
            return unit;
        }

        /// <summary>
        /// Each second until the end: the time, and at its start and every waveSeconds a creep wave from each base.
        /// </summary>
        private static void _Tick(Server server, Battle battle)
        {
            if (battle.Over || !battle.Combat.Exists(c => server.Sessions(ServerKind.Combat).Contains(c)))
                return;
            JsonData seed = server.World.Section("battle");
            JsonData time = World.NewObject();
            time["time"] = 7200 - battle.Time;
            _SendAll(battle, 3103, time);
            if (battle.Time % (int)seed["waveSeconds"] == 0)
            {
                for (int team = 1; team <= 2; ++team)
                    for (int i = 0; i < (int)seed["creepsPerWave"]; ++i)
                    {
                        JsonData creep = _Unit(battle, (int)seed["creepRole"], (int)seed["creepPoint"] + team, team);
                        battle.Spawned.Add(creep);
                        _SendAll(battle, 3104, creep);
                    }
            }
            ++battle.Time;
            server.After(1000, () => _Tick(server, battle));
        }

        private static void _SendAll(Battle battle, int msgId, JsonData body)
        {
            battle.Record.Add(battle.Time, msgId, body);
            foreach (Session combat in battle.Combat) combat.Send(msgId, body);
        }

        private static Battle _BattleOf(Session session)
        {
            return session.Values.ContainsKey("battle") ? (Battle)session.Values["battle"] : null;
        }

        /// <summary>
        /// A player's request goes as it is to all of the battle's players.
        /// </summary>
        private void _Relay(Session session, JsonData body, int notice)
        {
            Battle battle = _BattleOf(session);
            if (battle != null && !battle.Over)
                _SendAll(battle, notice, body);
        }

        /// <summary>
        /// {actor, bag, slot, x, y}: an item's use, echoed; a ward's (bag 5) places a ward of the user's team at (x, y)
        /// (hundredths of world units): its unit spawns there (3104 with x, z).
        /// </summary>
        private static void _OnUseItem(Session session, JsonData body)
        {
            Battle battle = _BattleOf(session);
            if (battle == null || battle.Over)
                return;
            _SendAll(battle, 3005, body);
            if (OwnState.Int(body, "bag") != 5 || !session.Values.ContainsKey("team"))
                return;
            JsonData ward = _Unit(battle, (int)session.Server.World.Section("battle")["wardRole"], 0, (int)session.Values["team"]);
            ward["owner"] = OwnState.Int(body, "actor");
            ward["x"] = OwnState.Int(body, "x");
            ward["z"] = OwnState.Int(body, "y");
            battle.Spawned.Add(ward);
            _SendAll(battle, 3104, ward);
        }

        /// <summary>
        /// A player's request goes as it is to the players of his team (himself too when toHimself).
        /// </summary>
        private static void _RelayTeam(Session session, JsonData body, int notice, bool toHimself)
        {
            Battle battle = _BattleOf(session);
            if (battle == null || battle.Over || !session.Values.ContainsKey("team"))
                return;
            int team = (int)session.Values["team"];
            foreach (Session combat in battle.Combat)
            {
                if (combat.Values.ContainsKey("team") && (int)combat.Values["team"] == team && (toHimself || combat != session))
                    combat.Send(notice, body);
            }
        }

        /// <summary>
        /// {actor (0)}: the player proposes to surrender; his team is told with the vote's time, and his vote counts.
        /// </summary>
        private void _OnPropose(Session session, JsonData body)
        {
            Battle battle = _BattleOf(session);
            if (battle == null || battle.Over)
                return;
            JsonData rsp = World.NewObject();
            rsp["actor"] = (int)session.Values["hero"];
            rsp["cd"] = session.Server.World.Section("battle")["voteSeconds"];
            _SendAll(battle, 3111, rsp);
            _Vote(session, battle, true);
        }

        /// <summary>
        /// {actor (0), agree}: a vote on the surrender, told to all; once every player of the team agreed, it loses.
        /// </summary>
        private void _OnVote(Session session, JsonData body)
        {
            Battle battle = _BattleOf(session);
            if (battle != null && !battle.Over)
                _Vote(session, battle, (bool)body["agree"]);
        }

        private void _Vote(Session session, Battle battle, bool agree)
        {
            JsonData rsp = World.NewObject();
            rsp["actor"] = (int)session.Values["hero"];
            rsp["agree"] = agree;
            _SendAll(battle, 3112, rsp);
            if (agree)
                battle.Agreed.Add((int)session.Values["hero"]);
            int team = (int)session.Values["team"];
            if (battle.Combat.TrueForAll(c => (int)c.Values["team"] != team || battle.Agreed.Contains((int)c.Values["hero"])))
                _End(battle, team == 1 ? 2 : 1);
        }

        /// <summary>
        /// {actor}: the base that actor names was destroyed (its team loses); actor 0: the player quits (his team loses).
        /// </summary>
        private void _OnQuit(Session session, JsonData body)
        {
            Battle battle = _BattleOf(session);
            if (battle == null || battle.Over)
                return;
            int team;
            if (!battle.UnitTeams.TryGetValue((int)body["actor"], out team))
                team = (int)session.Values["team"];
            _End(battle, team == 1 ? 2 : 1);
        }

        private static void _End(Battle battle, int win)
        {
            battle.Over = true;
            // The MVP: the winning team's first player (real or a robot).
            int mvp = 0;
            foreach (JsonData team in battle.Init["teams"])
            {
                if ((int)team["team"] == win && team["chars"].Count > 0)
                    mvp = (int)team["chars"][0]["char"];
            }
            JsonData recordedEnd = World.NewObject();
            recordedEnd["win"] = win;
            recordedEnd["mvp"] = mvp;
            recordedEnd["values"] = World.NewObject();
            recordedEnd["values"]["1002"] = System.Math.Max(0, battle.Time - 1);
            battle.Record.Add(battle.Time, 3113, recordedEnd);
            long recordId = battle.Combat.Count > 0
                ? RecordHandlers.Keep(battle.Combat[0].Server, battle.Init, battle.Spawned, battle.Record, battle.Time, battle.ClientVersion) : 0;
            foreach (Session combat in battle.Combat)
            {
                // A player's combat session holds his match: the match leaves the live list (WatchHandlers.Ended).
                if (combat.Values.ContainsKey("match"))
                    WatchHandlers.Ended((MatchHandlers.Match)combat.Values["match"]);
                if (combat.Account != null && IsFighter(combat))
                    ProfileHandlers.BattlePlayed(combat, recordId, (int)battle.Init["mode"], (int)battle.Spawned.Find(s => (int)s["actor"] == (int)combat.Values["hero"])["role"],
                        (int)combat.Values["team"] == win);
                JsonData end = World.NewObject();
                end["win"] = win;
                end["mvp"] = mvp;
                AwardHandlers.BattleEnded(combat, win, mvp, end);
                end["values"]["1002"] = recordedEnd["values"]["1002"];
                combat.Send(3113, end);
            }
        }
    }
}
