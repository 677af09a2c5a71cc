// Stand-in for the game's servers, which are not in the repo: the players the hall handlers show (friends, corps
// members, rankings) and each account's own part of the hall sections.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The players of the hall: the seed's "players" (stand-in players: cards of the friend-info fields, who answer
    /// requests at once) and the accounts that logged in. An account's own part of a seed section (its friends, its
    /// tasks…) is copied from the section on first use and then changed by its requests.
    /// </summary>
    public static class HallPlayers
    {
        /// <summary>
        /// The account's own copy of the seed section (an empty object when the seed has none).
        /// </summary>
        public static JsonData Own(Session session, string section)
        {
            JsonData player = session.Account.Player;
            if (!player.ContainsKey(section))
            {
                JsonData seed = session.Server.World.Section(section);
                player[section] = seed == null ? World.NewObject() : World.Copy(seed);
            }
            return player[section];
        }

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
                if (Int(players[i], "charID") == charId)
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
            card["serverID"] = Int(player, "serverId");
            card["name"] = (string)player["charName"];
            card["icon"] = Int(player, "charHead");
            card["country"] = Int(player, "charCountry");
            card["honor"] = Int(player, "charHonorValue");
            card["status"] = 1;
            card["fbName"] = Str(player, "fbName");
            card["fbIcon"] = Str(player, "fbIcon");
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
        /// The game connections the account of that char id is logged in on (none for a stand-in player).
        /// </summary>
        public static List<Session> SessionsOf(Server server, int charId)
        {
            return server.Sessions(ServerKind.Game).FindAll(s => s.Account != null && s.Account.CharId == charId);
        }

        /// <summary>
        /// The int under key (any JSON number), else def.
        /// </summary>
        public static int Int(JsonData data, string key, int def = 0)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
            {
                return def;
            }
            JsonData value = data[key];
            if (value.IsInt) return (int)value;
            if (value.IsLong) return (int)(long)value;
            if (value.IsDouble) return (int)(double)value;
            if (value.IsBoolean) return (bool)value ? 1 : 0;
            int parsed;
            return int.TryParse(value.ToString(), out parsed) ? parsed : def;
        }

        public static long Long(JsonData data, string key)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
            {
                return 0;
            }
            JsonData value = data[key];
            if (value.IsLong) return (long)value;
            if (value.IsInt) return (int)value;
            long parsed;
            return long.TryParse(value.ToString(), out parsed) ? parsed : 0;
        }

        public static string Str(JsonData data, string key)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
            {
                return string.Empty;
            }
            return data[key].IsString ? (string)data[key] : data[key].ToString();
        }

        public static bool Bool(JsonData data, string key)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
            {
                return false;
            }
            return data[key].IsBoolean ? (bool)data[key] : Int(data, key) != 0;
        }

        /// <summary>
        /// The array under key, made empty when missing.
        /// </summary>
        public static JsonData List(JsonData data, string key)
        {
            if (!data.ContainsKey(key) || data[key] == null || !data[key].IsArray)
            {
                data[key] = World.NewArray();
            }
            return data[key];
        }

        /// <summary>
        /// The first element of the array whose key holds the value, else null.
        /// </summary>
        public static JsonData Find(JsonData list, string key, long value)
        {
            for (int i = 0; list != null && i < list.Count; ++i)
            {
                if (Long(list[i], key) == value)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the elements of the array the test picks; false when none was.
        /// </summary>
        public static bool RemoveAll(JsonData data, string key, Predicate<JsonData> test)
        {
            JsonData old = List(data, key);
            JsonData kept = World.NewArray();
            for (int i = 0; i < old.Count; ++i)
            {
                if (!test(old[i])) kept.Add(old[i]);
            }
            data[key] = kept;
            return kept.Count != old.Count;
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

        /// <summary>
        /// Takes the amount from the player's money under that key (charCredit: diamonds, charGold: gold), told by the
        /// player's data (1006); false, and nothing taken, when the player has too little.
        /// </summary>
        public static bool Spend(Session session, string money, int amount)
        {
            JsonData player = session.Account.Player;
            if (amount > 0 && Int(player, money) < amount)
            {
                return false;
            }
            if (amount > 0)
            {
                player[money] = Int(player, money) - amount;
                LoginHandlers.SendUserData(session);
            }
            return true;
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
