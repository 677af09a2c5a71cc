// Stand-in for the game's servers, which are not in the repo: reading request bodies and each account's own part of
// the seed sections, for the handlers of chat, mail, tasks, rankings, league and the rest of ids 6500-9999.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// An account's own copy of a seed section (its mails, its tasks…), made on first use and then changed by its
    /// requests; lenient reads of request fields; the client's config tables.
    /// </summary>
    public static class OwnState
    {
        private static readonly Dictionary<string, List<JsonData>> s_tables = new Dictionary<string, List<JsonData>>();

        /// <summary>
        /// The account's own copy of the seed section (an empty object when the seed has none).
        /// </summary>
        public static JsonData Own(Session session, string section)
        {
            return Own(session.Server.World, session.Account, section);
        }

        public static JsonData Own(World world, Account account, string section)
        {
            JsonData player = account.Player;
            if (!player.ContainsKey(section))
            {
                JsonData seed = world.Section(section);
                player[section] = seed == null ? World.NewObject() : World.Copy(seed);
            }
            return player[section];
        }

        /// <summary>
        /// The game connections the account of that char id is logged in on.
        /// </summary>
        public static List<Session> SessionsOf(Server server, int charId)
        {
            return server.Sessions(ServerKind.Game).FindAll(s => s.Account != null && s.Account.CharId == charId);
        }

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
        /// The ints of an array (of the body or the state), none when missing.
        /// </summary>
        public static List<int> Ints(JsonData data, string key)
        {
            List<int> list = new List<int>();
            if (data != null && data.IsObject && data.ContainsKey(key) && data[key] != null && data[key].IsArray)
            {
                foreach (JsonData one in data[key])
                {
                    list.Add(one.IsInt ? (int)one : one.IsLong ? (int)(long)one : int.Parse(one.ToString()));
                }
            }
            return list;
        }

        public static JsonData IntArray(IEnumerable<int> values)
        {
            JsonData array = World.NewArray();
            foreach (int value in values) array.Add(value);
            return array;
        }

        /// <summary>
        /// The entry of the array whose key holds value, null when none.
        /// </summary>
        public static JsonData Find(JsonData array, string key, int value)
        {
            for (int i = 0; array != null && i < array.Count; ++i)
            {
                if (Int(array[i], key) == value) return array[i];
            }
            return null;
        }

        /// <summary>
        /// Takes out every entry of the array that matches; the number taken.
        /// </summary>
        public static int RemoveAll(JsonData owner, string key, Predicate<JsonData> match)
        {
            JsonData old = List(owner, key);
            JsonData kept = World.NewArray();
            int removed = 0;
            foreach (JsonData one in old)
            {
                if (match(one)) removed++;
                else kept.Add(one);
            }
            owner[key] = kept;
            return removed;
        }

        /// <summary>
        /// An answer object of the given fields (name, value pairs).
        /// </summary>
        public static JsonData Obj(params object[] fields)
        {
            JsonData data = World.NewObject();
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                object value = fields[i + 1];
                string key = (string)fields[i];
                if (value is JsonData) data[key] = (JsonData)value;
                else if (value is int) data[key] = (int)value;
                else if (value is long) data[key] = (long)value;
                else if (value is bool) data[key] = (bool)value;
                else if (value is string) data[key] = (string)value;
                else throw new ArgumentException(key);
            }
            return data;
        }

        /// <summary>
        /// Unix seconds now.
        /// </summary>
        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// The rows of one of the client's config tables (the server's Assets/Resources/configs/name.xml), each an
        /// object of its attributes (numbers as ints), read once.
        /// </summary>
        public static List<JsonData> Table(Server server, string name)
        {
            lock (s_tables)
            {
                List<JsonData> rows;
                if (!s_tables.TryGetValue(name, out rows))
                {
                    rows = new List<JsonData>();
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Path.Combine(server.Assets, "Resources", "configs", name + ".xml"));
                    foreach (XmlElement record in doc.GetElementsByTagName("RECORD"))
                    {
                        JsonData row = World.NewObject();
                        foreach (XmlAttribute attribute in record.Attributes)
                        {
                            int number;
                            if (int.TryParse(attribute.Value, out number)) row[attribute.Name] = number;
                            else row[attribute.Name] = attribute.Value;
                        }
                        rows.Add(row);
                    }
                    s_tables[name] = rows;
                }
                return rows;
            }
        }

        /// <summary>
        /// The first row of the table whose key holds value, null when none.
        /// </summary>
        public static JsonData Row(Server server, string table, string key, int value)
        {
            return Table(server, table).Find(r => Int(r, key) == value);
        }

        /// <summary>
        /// The player's money of that key (charGold, charCredit…) when it holds at least cost: it is taken and the
        /// player's data told (1006); false else.
        /// </summary>
        public static bool Pay(Session session, string key, int cost)
        {
            int have = Int(session.Account.Player, key);
            if (have < cost)
            {
                return false;
            }
            AddMoney(session, key, -cost);
            return true;
        }

        /// <summary>
        /// Adds to the player's money (or honor) of that key, never below 0; the player's data is told (1006).
        /// </summary>
        public static void AddMoney(Session session, string key, int amount)
        {
            if (amount == 0)
            {
                return;
            }
            session.Account.Player[key] = Math.Max(0, Int(session.Account.Player, key) + amount);
            LoginHandlers.SendUserData(session);
        }
    }
}
