// Stand-in for the game's servers, which are not in the repo: the player state they keep, in memory.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// One account of the publish server and the player the game server keeps for it: a copy of the seed's "player"
    /// section, changed by the requests.
    /// </summary>
    public class Account
    {
        public int Id;
        public string Name;
        public string Sign;
        public JsonData Player;

        public int CharId
        {
            get { return (int)Player["charId"]; }
        }
    }

    /// <summary>
    /// The state in memory, seeded from Data/seed.json: each top-level section (servers, player, …) is read by the
    /// handlers of its domain. Shared sections (Section) are changed in place; each account gets its own player.
    /// </summary>
    public class World
    {
        private readonly JsonData m_seed;
        private readonly List<Account> m_accounts = new List<Account>();
        private readonly Random m_random = new Random();

        public World(JsonData seed)
        {
            m_seed = seed;
        }

        /// <summary>
        /// The seed's section of that name, shared by all players (null when the seed has none).
        /// </summary>
        public JsonData Section(string name)
        {
            return m_seed.ContainsKey(name) ? m_seed[name] : null;
        }

        public List<Account> Accounts
        {
            get { return m_accounts; }
        }

        /// <summary>
        /// The account of that name, made on its first login from the seed's player (the n-th account's char id is
        /// the seed's plus n), his char created then (charCreateTime, unix seconds).
        /// </summary>
        public Account Login(string name)
        {
            Account account = m_accounts.Find(a => a.Name == name);
            if (account == null)
            {
                int n = m_accounts.Count;
                account = new Account();
                account.Name = name;
                account.Id = (int)m_seed["firstAccountId"] + n;
                account.Player = Copy(m_seed["player"]);
                account.Player["charId"] = account.CharId + n;
                account.Player["charCreateTime"] = (int)OwnState.Now();
                if (n > 0) account.Player["charName"] = (string)account.Player["charName"] + (n + 1);
                m_accounts.Add(account);
            }
            account.Sign = NextInt().ToString("x8");
            return account;
        }

        public Account FindAccount(int accountId)
        {
            return m_accounts.Find(a => a.Id == accountId);
        }

        public Account FindChar(int charId)
        {
            return m_accounts.Find(a => a.CharId == charId);
        }

        public int NextInt()
        {
            return m_random.Next(1, int.MaxValue);
        }

        public static JsonData Copy(JsonData data)
        {
            return JsonMapper.ToObject(data.ToJson());
        }

        public static JsonData NewObject()
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Object);
            return data;
        }

        public static JsonData NewArray()
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Array);
            return data;
        }
    }
}
