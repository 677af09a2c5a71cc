// Stand-in for the game's servers, which are not in the repo: the new player's names and creation, and his tutorial
// steps.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// New player (9401, 9402): the suggested names are the seed's "newcomerNames" that no player holds, in a new order
    /// each time; the creation takes a name, not empty, that no other player holds and keeps it with the icon and country.
    /// The tutorial's steps (9403): the player's furthest step is kept (told at the login as teachStep), and a step the
    /// seed's "teachRewards" name pays its reward the first time it is reached.
    /// </summary>
    public class NewComerHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 9401, _OnNameList);
            server.Handlers.On(ServerKind.Game, 9402, _OnCreate);
            server.Handlers.On(ServerKind.Game, 9403, _OnTeachStep);
        }

        /// <summary>
        /// {}: {names[]}.
        /// </summary>
        private static void _OnNameList(Session session, JsonData body)
        {
            World world = session.Server.World;
            List<string> names = new List<string>();
            JsonData seed = world.Section("newcomerNames");
            for (int i = 0; seed != null && i < seed.Count; ++i)
            {
                if (!_Taken(world, (string)seed[i], null)) names.Insert(world.NextInt() % (names.Count + 1), (string)seed[i]);
            }
            JsonData list = World.NewArray();
            foreach (string name in names) list.Add(name);
            session.Send(9401, OwnState.Obj("names", list));
        }

        /// <summary>
        /// {name, iconIndex, networkType, device, countryID, languageType}: {result (0 made, 1 name empty or held), name,
        /// charId}; a player with no character yet (charId 0) gets the next char id free among the players, created now.
        /// </summary>
        private static void _OnCreate(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            string name = OwnState.Str(body, "name");
            if (string.IsNullOrWhiteSpace(name) || _Taken(session.Server.World, name, session.Account))
            {
                session.Send(9402, OwnState.Obj("result", 1, "name", name));
                return;
            }
            JsonData player = session.Account.Player;
            player["charName"] = name;
            player["charHead"] = OwnState.Int(body, "iconIndex");
            player["charCountry"] = OwnState.Int(body, "countryID");
            if (OwnState.Int(player, "charId") == 0)
            {
                player["charId"] = _NextCharId(session.Server.World);
                player["charCreateTime"] = (int)OwnState.Now();
            }
            session.Send(9402, OwnState.Obj("result", 0, "name", name, "charId", OwnState.Int(player, "charId")));
        }

        /// <summary>
        /// {teachStep, costTime, jumpOver}: {result 0, teachStep, rewards[]:{itemID, count}} (the rewards paid now).
        /// </summary>
        private static void _OnTeachStep(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int step = OwnState.Int(body, "teachStep");
            int kept = OwnState.Int(session.Account.Player, "teachStep");
            JsonData rewards = World.NewArray();
            JsonData seed = session.Server.World.Section("teachRewards");
            for (int i = 0; step > kept && seed != null && i < seed.Count; ++i)
            {
                if (OwnState.Int(seed[i], "step") != step) continue;
                DepotHandlers.Give(session, OwnState.Int(seed[i], "itemID"), OwnState.Int(seed[i], "count"));
                rewards.Add(OwnState.Obj("itemID", OwnState.Int(seed[i], "itemID"), "count", OwnState.Int(seed[i], "count")));
            }
            session.Account.Player["teachStep"] = Math.Max(step, kept);
            session.Send(9403, OwnState.Obj("result", 0, "teachStep", step, "rewards", rewards));
        }

        /// <summary>
        /// One past the highest char id of the accounts and of the seed's "players".
        /// </summary>
        private static int _NextCharId(World world)
        {
            int max = 0;
            foreach (Account account in world.Accounts)
            {
                max = Math.Max(max, account.CharId);
            }
            JsonData players = world.Section("players");
            for (int i = 0; players != null && i < players.Count; ++i)
            {
                max = Math.Max(max, OwnState.Int(players[i], "charID"));
            }
            return max + 1;
        }

        /// <summary>
        /// Whether a player other than me (an account or one of the seed's "players") has the name.
        /// </summary>
        private static bool _Taken(World world, string name, Account me)
        {
            if (world.Accounts.Exists(a => a != me && OwnState.Str(a.Player, "charName") == name))
            {
                return true;
            }
            JsonData players = world.Section("players");
            for (int i = 0; players != null && i < players.Count; ++i)
            {
                if (OwnState.Str(players[i], "name") == name) return true;
            }
            return false;
        }
    }
}
