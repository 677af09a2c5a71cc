// Stand-in for the game's servers, which are not in the repo: the game server's profile, battle records and rankings.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Profile (6301-6310: the base info, battle statistics, history, per-mode statistics, the Facebook name and friends,
    /// the rename)
    /// and the honor rankings (6201). Seed section "charBattle", each account's own: the 6302 fields, history (the 6303
    /// list, a battle played here added to it as it ends: BattlePlayed) and stats (the 6304 list); "renameCost": the money and price of a rename (100 diamonds, as the client's
    /// ChangeName.lua shows it). Rankings are of every player's card: honor, ladderValue or god.
    /// </summary>
    public class ProfileHandlers : IHandlers
    {
        private const int PVP = 0;
        private const int THREE = 1;
        private const int LADDER_KING = 3;
        private const int GOD_KING = 4;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 6201, _OnKingList);
            // The player's base info (after a battle's award, as its end panel asks) is his user data (1006).
            server.Handlers.On(ServerKind.Game, 6301, (s, b) => { if (s.Account != null) LoginHandlers.SendUserData(s); });
            server.Handlers.On(ServerKind.Game, 6302, _OnBattleInfo);
            server.Handlers.On(ServerKind.Game, 6303, _OnBattleData);
            server.Handlers.On(ServerKind.Game, 6304, _OnNewBattleInfo);
            server.Handlers.On(ServerKind.Game, 6305, _OnUpdateFbInfo);
            server.Handlers.On(ServerKind.Game, 6306, _OnUpdateFbFriends);
            server.Handlers.On(ServerKind.Game, 6310, _OnChangeName);
        }

        /// <summary>
        /// {type}: the players ranked: kings by honor (2), ladder value (3) or god value (4); my friends and me by
        /// honor (0) or ladder value (1).
        /// </summary>
        private static void _OnKingList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int type = (int)body["type"];
            string key = type == LADDER_KING || type == THREE ? "ladderValue" : type == GOD_KING ? "god" : "honor";
            bool ladder = key == "ladderValue" || type == GOD_KING;
            List<JsonData> cards = new List<JsonData>();
            if (type == PVP || type == THREE)
            {
                JsonData friends = OwnState.List(OwnState.Own(session, "friends"), "list");
                cards.Add(HallPlayers.Card(session.Account));
                for (int i = 0; i < friends.Count; ++i)
                {
                    JsonData card = HallPlayers.Card(session.Server.World, (int)friends[i]);
                    if (card != null) cards.Add(card);
                }
            }
            else
            {
                cards = HallPlayers.All(session.Server.World);
            }
            cards.Sort((a, b) => OwnState.Int(b, key).CompareTo(OwnState.Int(a, key)));
            JsonData list = World.NewArray();
            for (int i = 0; i < cards.Count; ++i)
            {
                JsonData card = cards[i];
                JsonData one = World.NewObject();
                one["charID"] = card["charID"];
                one["serverID"] = OwnState.Int(card, "serverID");
                one["name"] = OwnState.Str(card, "name");
                one["icon"] = OwnState.Int(card, "icon");
                one["headFrame"] = OwnState.Int(card, "headFrame");
                one["country"] = OwnState.Int(card, "country");
                one["honor"] = OwnState.Int(card, key);
                one["rank"] = i + 1;
                // An account's counts are its battle statistics.
                Account account = session.Server.World.FindChar(OwnState.Int(card, "charID"));
                JsonData counts = account == null ? card : OwnState.Own(session.Server.World, account, "charBattle");
                int wins = OwnState.Int(counts, ladder ? "ladderWin" : "winTimes");
                one["winTimes"] = wins;
                one["loseTimes"] = OwnState.Int(counts, ladder ? "ladderTotal" : "totalTimes") - wins;
                list.Add(one);
            }
            JsonData rsp = World.NewObject();
            rsp["type"] = type;
            rsp["list"] = list;
            session.Send(6201, rsp);
        }

        /// <summary>
        /// {}: my battle statistics and the heroes I used.
        /// </summary>
        private static void _OnBattleInfo(Session session, JsonData body)
        {
            if (session.Account == null) return;
            session.Send(6302, HallPlayers.Without(OwnState.Own(session, "charBattle"), "history", "stats"));
        }

        /// <summary>
        /// {}: my battle history.
        /// </summary>
        private static void _OnBattleData(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData rsp = World.NewObject();
            rsp["list"] = OwnState.List(OwnState.Own(session, "charBattle"), "history");
            session.Send(6303, rsp);
        }

        /// <summary>
        /// {}: my statistics by mode kind.
        /// </summary>
        private static void _OnNewBattleInfo(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData rsp = World.NewObject();
            rsp["list"] = OwnState.List(OwnState.Own(session, "charBattle"), "stats");
            session.Send(6304, rsp);
        }

        /// <summary>
        /// A battle of that mode, kept as record combatId, ended for the player of that combat session with that hero:
        /// it joins his history and his battle and win counts as the server knows it (what the clients simulated is not
        /// told to it).
        /// </summary>
        public static void BattlePlayed(Session combat, long combatId, int mode, int heroId, bool won)
        {
            JsonData battle = OwnState.Own(combat.Server.World, combat.Account, "charBattle");
            battle["totalTimes"] = OwnState.Int(battle, "totalTimes") + 1;
            battle["winTimes"] = OwnState.Int(battle, "winTimes") + (won ? 1 : 0);
            OwnState.List(battle, "history").Add(OwnState.Obj("combatId", combatId,
                "serverId", OwnState.Int(combat.Account.Player, "serverId"), "createTime", OwnState.Now(), "gameMode", mode,
                "result", won ? 1 : 0, "heroId", heroId, "equips", World.NewArray()));
        }

        /// <summary>
        /// {name, url}: my Facebook name and picture, kept with the player (shown on my card); nothing is answered.
        /// </summary>
        private static void _OnUpdateFbInfo(Session session, JsonData body)
        {
            if (session.Account == null) return;
            session.Account.Player["fbName"] = (string)body["name"];
            session.Account.Player["fbIcon"] = (string)body["url"];
        }

        /// <summary>
        /// {name}: my new name, paid at the rename cost; answered {result, name}: 0 and the name (the player's data
        /// follows by 1006), 2 an empty name or one another player has, 1045 too few diamonds.
        /// </summary>
        private static void _OnChangeName(Session session, JsonData body)
        {
            if (session.Account == null) return;
            string name = (string)body["name"];
            int result = 0;
            foreach (JsonData card in HallPlayers.All(session.Server.World))
            {
                if (OwnState.Int(card, "charID") != session.Account.CharId && OwnState.Str(card, "name") == name) result = 2;
            }
            JsonData cost = session.Server.World.Section("renameCost");
            if (name.Length == 0) result = 2;
            else if (result == 0 && OwnState.Int(session.Account.Player, (string)cost["money"]) < (int)cost["price"]) result = 1045;
            if (result == 0)
            {
                session.Account.Player["charName"] = name;
                OwnState.AddMoney(session, (string)cost["money"], -(int)cost["price"]);
            }
            session.Send(6310, OwnState.Obj("result", result, "name", (string)session.Account.Player["charName"]));
        }

        /// <summary>
        /// {list[]: names}: my Facebook friends' names, kept with the player; nothing is answered.
        /// </summary>
        private static void _OnUpdateFbFriends(Session session, JsonData body)
        {
            if (session.Account == null) return;
            session.Account.Player["fbFriends"] = body["list"];
        }
    }
}
