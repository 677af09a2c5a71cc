// Stand-in for the game's servers, which are not in the repo: the game server's hero selection before a battle.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Hero selection of a found match whose map mode needs a pick (Begin): every player gets the seats and the heroes
    /// he may pick (1301 {totalTime, finalCountTime, heroes[], seats[]: {team, seat, charId, charName, charHead}}; team
    /// 0 is the receiver's own); a pick (1303 {heroId}), a confirmation (1304 {heroId}) and a pick given up (1305) are
    /// told to the match's players as the seat's update (1302 {team, seat, heroId, confirm, percent}); a hero a teammate
    /// holds (a player's pick or a stand-in's) is refused, told as the chooser's seat as it stands (1302). When the time
    /// passes (totalTime; a match with a ban-pick ends its own picks) the picks not confirmed are locked as they stand, a
    /// player with none the first hero offered him that no teammate holds (1302). A confirmed pick
    /// is kept; the last pick is the hero the battle spawns for the player (Picked), with the skin he picked for it
    /// (1306 {skinId}), one he owns (Skin). Seed section "heroSelect": {mapModes[] (those that need a pick), totalTime, finalCountTime, freeHeroes[]
    /// (offered besides the player's own heroes, the "owned" entries of type 1)}.
    /// </summary>
    public class HeroSelectHandlers : IHandlers
    {
        /// <summary>One player's seat in the selection.</summary>
        private class Pick
        {
            public List<Session> Players;
            public int Team;
            public int Seat;
            public int HeroId;
            public bool Confirmed;
            public JsonData Heroes;
        }

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 1303, (s, b) => _OnPick(s, (int)b["heroId"], false));
            server.Handlers.On(ServerKind.Game, 1304, (s, b) => _OnPick(s, (int)b["heroId"], true));
            server.Handlers.On(ServerKind.Game, 1305, (s, b) => _OnPick(s, 0, false));
            // A skin picked for the hero (1306 {skinId}) is kept when the player owns it (an "owned" entry of type 5).
            server.Handlers.On(ServerKind.Game, 1306, (s, b) =>
            {
                if (s.Account != null && OwnState.List(s.Account.Player, "owned").Cast<JsonData>().Any(o => (int)o["type"] == 5 && (int)o["id"] == OwnState.Int(b, "skinId")))
                    s.Values["heroSkin"] = OwnState.Int(b, "skinId");
            });
        }

        /// <summary>
        /// The match was found: when its map mode needs a pick, its players take the seats of their sides in their
        /// order (as the battle seats them), and each is told the selection's start, the teams' stand-in players in
        /// their seats (BanPickHandlers.StandIns) and their picks, locked.
        /// </summary>
        public static void Begin(Server server, MatchHandlers.Match match)
        {
            List<Session> players = match.Players;
            foreach (Session player in players)
            {
                player.Values.Remove("heroPick");
                player.Values.Remove("heroId");
                player.Values.Remove("heroSkin");
            }
            JsonData seed = server.World.Section("heroSelect");
            JsonData modes = JsonMapper.ToObject((string)players[0].Values["matchModes"]);
            if (seed == null || !HallPlayers.Has(seed["mapModes"], (int)modes["mapMode"]))
            {
                return;
            }
            for (int i = 0; i < players.Count; ++i)
            {
                Pick pick = new Pick();
                pick.Players = players;
                pick.Team = match.Side(players[i]);
                pick.Seat = match.Seat(players[i]);
                pick.Heroes = World.Copy(seed["freeHeroes"]);
                foreach (JsonData owned in OwnState.List(players[i].Account.Player, "owned"))
                {
                    if ((int)owned["type"] == 1 && !HallPlayers.Has(pick.Heroes, (int)owned["id"])) pick.Heroes.Add((int)owned["id"]);
                }
                players[i].Values["heroPick"] = pick;
            }
            foreach (Session player in players)
            {
                Pick mine = (Pick)player.Values["heroPick"];
                JsonData seats = World.NewArray();
                foreach (Session other in players)
                {
                    Pick pick = (Pick)other.Values["heroPick"];
                    JsonData seat = World.NewObject();
                    seat["team"] = pick.Team == mine.Team ? 0 : 1;
                    seat["seat"] = pick.Seat;
                    seat["charId"] = other.Account.CharId;
                    seat["charName"] = other.Account.Player["charName"];
                    seat["charHead"] = other.Account.Player["charHead"];
                    seats.Add(seat);
                }
                foreach (JsonData member in match.StandIns)
                {
                    JsonData card = HallPlayers.Card(server.World, (int)member["charID"]);
                    seats.Add(OwnState.Obj("team", (int)member["team"] == mine.Team ? 0 : 1, "seat", (int)member["seat"], "charId", (int)member["charID"],
                        "charName", OwnState.Str(card, "name"), "charHead", OwnState.Int(card, "icon")));
                }
                JsonData begin = World.NewObject();
                begin["totalTime"] = (double)(int)seed["totalTime"];
                begin["finalCountTime"] = (double)(int)seed["finalCountTime"];
                begin["heroes"] = mine.Heroes;
                begin["seats"] = seats;
                player.Send(1301, begin);
                foreach (JsonData member in match.StandIns)
                {
                    player.Send(1302, OwnState.Obj("team", (int)member["team"] == mine.Team ? 0 : 1, "seat", (int)member["seat"], "heroId", (int)member["heroID"],
                        "confirm", true, "percent", new JsonData(0.0)));
                }
            }
            server.After((int)seed["totalTime"] * 1000, () => _End(players));
        }

        /// <summary>
        /// The selection's time passed (its players in no later one): each who has not confirmed a pick (and is not in a
        /// ban-pick, which ends its own) is locked as he stands, or, with none, in the first hero he was offered that no
        /// teammate holds.
        /// </summary>
        private static void _End(List<Session> players)
        {
            if (!players.TrueForAll(p => p.Values.ContainsKey("heroPick") && ((Pick)p.Values["heroPick"]).Players == players))
            {
                return;
            }
            foreach (Session one in players)
            {
                Pick pick = (Pick)one.Values["heroPick"];
                if (pick.Confirmed || one.Values.ContainsKey("banPick")) continue;
                int hero = pick.HeroId;
                for (int i = 0; hero == 0 && i < pick.Heroes.Count; ++i) hero = _Held(one, (int)pick.Heroes[i]) ? 0 : (int)pick.Heroes[i];
                _OnPick(one, hero, true);
            }
        }

        /// <summary>True when a teammate of that player (a player's pick or a stand-in's) holds that hero.</summary>
        private static bool _Held(Session session, int heroId)
        {
            Pick pick = (Pick)session.Values["heroPick"];
            return pick.Players.Exists(p => p != session && ((Pick)p.Values["heroPick"]).Team == pick.Team && ((Pick)p.Values["heroPick"]).HeroId == heroId)
                || ((MatchHandlers.Match)session.Values["match"]).StandIns.Exists(m => (int)m["team"] == pick.Team && (int)m["heroID"] == heroId);
        }

        /// <summary>
        /// The hero that player (his game session) last picked in his match's selection, confirmed or not, else the one
        /// he locked in its ban-pick; 0 when none.
        /// </summary>
        public static int Picked(Session player)
        {
            int picked = player.Values.ContainsKey("heroPick") ? ((Pick)player.Values["heroPick"]).HeroId : 0;
            return picked == 0 && player.Values.ContainsKey("heroId") ? (int)player.Values["heroId"] : picked;
        }

        /// <summary>
        /// The skin that player (his game session) last picked in his match that he owns, if it is that hero's; 0 when none.
        /// </summary>
        public static int Skin(Session player, int heroId)
        {
            int skin = player.Values.ContainsKey("heroSkin") ? (int)player.Values["heroSkin"] : 0;
            return skin != 0 && OwnState.Int(OwnState.Row(player.Server, "HeroSkinsData", "ID", skin), "HeroID") == heroId ? skin : 0;
        }

        /// <summary>
        /// A pick (hero id, or 0 when given up) of a player who has not yet confirmed one, among the heroes he was
        /// offered; the match's players see his seat change. One a teammate holds is refused: he is told his seat as it
        /// stands, which his click had changed on his screen.
        /// </summary>
        private static void _OnPick(Session session, int heroId, bool confirm)
        {
            Pick pick = session.Values.ContainsKey("heroPick") ? (Pick)session.Values["heroPick"] : null;
            if (pick == null || pick.Confirmed || (heroId != 0 && !HallPlayers.Has(pick.Heroes, heroId)) || (confirm && heroId == 0))
            {
                return;
            }
            if (heroId != 0 && _Held(session, heroId))
            {
                session.Send(1302, OwnState.Obj("team", 0, "seat", pick.Seat, "heroId", pick.HeroId, "confirm", false, "percent", new JsonData(0.0)));
                return;
            }
            pick.HeroId = heroId;
            pick.Confirmed = confirm;
            if (confirm) session.Values["heroId"] = heroId;
            foreach (Session player in pick.Players)
            {
                JsonData seat = World.NewObject();
                seat["team"] = pick.Team == ((Pick)player.Values["heroPick"]).Team ? 0 : 1;
                seat["seat"] = pick.Seat;
                seat["heroId"] = heroId;
                seat["confirm"] = confirm;
                seat["percent"] = 0.0;
                player.Send(1302, seat);
            }
        }
    }
}
