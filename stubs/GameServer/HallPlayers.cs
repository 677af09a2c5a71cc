// Stand-in for the game's servers, which are not in the repo: the players the hall handlers show (friends, corps
// members, rankings).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The players of the hall: the seed's "players" (stand-in players: cards of the friend-info fields, who answer
    /// requests at once) and the accounts that logged in (their own state: OwnState).
    /// </summary>
    public static class HallPlayers
    {
        /// <summary>
        /// The card of a player (the friend-info fields): a stand-in player's, or one made from an account's player.
        /// Null when nobody has that char id.
        /// </summary>
        public static JsonData Card(World world, int charId)
        {
            Account account = world.FindChar(charId);
            if (account != null)
            {
                return Card(account);
            }
            JsonData players = world.Section("players");
            for (int i = 0; players != null && i < players.Count; ++i)
            {
                if (OwnState.Int(players[i], "charID") == charId)
                {
                    return players[i];
                }
            }
            return null;
        }

        public static JsonData Card(Account account)
        {
            JsonData player = account.Player;
            JsonData card = World.NewObject();
            card["charID"] = account.CharId;
            card["serverID"] = OwnState.Int(player, "serverId");
            card["name"] = (string)player["charName"];
            card["icon"] = OwnState.Int(player, "charHead");
            card["country"] = OwnState.Int(player, "charCountry");
            card["headFrame"] = OwnState.Int(player, "headFrame");
            card["honor"] = OwnState.Int(player, "charHonorValue");
            card["status"] = 1;
            card["fbName"] = OwnState.Str(player, "fbName");
            card["fbIcon"] = OwnState.Str(player, "fbIcon");
            return card;
        }

        /// <summary>
        /// Every player: the stand-in players, then the accounts.
        /// </summary>
        public static List<JsonData> All(World world)
        {
            List<JsonData> all = new List<JsonData>();
            JsonData players = world.Section("players");
            for (int i = 0; players != null && i < players.Count; ++i)
            {
                all.Add(players[i]);
            }
            foreach (Account account in world.Accounts)
            {
                all.Add(Card(account));
            }
            return all;
        }

        /// <summary>
        /// The object without the keys (fields the stand-in keeps for itself); the values are shared.
        /// </summary>
        public static JsonData Without(JsonData data, params string[] keys)
        {
            JsonData copy = World.NewObject();
            foreach (string key in data.Keys)
            {
                if (Array.IndexOf(keys, key) < 0) copy[key] = data[key];
            }
            return copy;
        }

        /// <summary>
        /// Whether the array holds the int.
        /// </summary>
        public static bool Has(JsonData list, int value)
        {
            for (int i = 0; list != null && i < list.Count; ++i)
            {
                if ((list[i].IsInt ? (int)list[i] : (int)(long)list[i]) == value) return true;
            }
            return false;
        }
    }
}
