// Stand-in for the game's servers, which are not in the repo: the game server's hero rankings.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// A hero's king list (8301): the seed's "heroKings" rows of the hero ({heroID, serverID, name, icon, frame, fight,
    /// win, kda100}) and each account's own "heroFights" rows ({heroID, fight, win, kda100}, with the account's card),
    /// ranked by fight; "mine" is my row when I played the hero.
    /// </summary>
    public class RankHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 8301, _OnHeroKingList);
        }

        /// <summary>
        /// {heroID}: {heroID, list[], mine?}.
        /// </summary>
        private static void _OnHeroKingList(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int heroID = OwnState.Int(body, "heroID");
            World world = session.Server.World;
            List<JsonData> rows = new List<JsonData>();
            JsonData seed = world.Section("heroKings");
            for (int i = 0; seed != null && i < seed.Count; ++i)
            {
                if (OwnState.Int(seed[i], "heroID") == heroID) rows.Add(_Row(seed[i], seed[i]));
            }
            JsonData mine = null;
            foreach (Account account in world.Accounts)
            {
                JsonData row = OwnState.Find(OwnState.List(OwnState.Own(world, account, "heroFights"), "list"), "heroID", heroID);
                if (row == null) continue;
                JsonData card = OwnState.Obj("serverID", OwnState.Int(account.Player, "serverId"), "name", OwnState.Str(account.Player, "charName"),
                    "icon", OwnState.Int(account.Player, "charHead"), "frame", OwnState.Int(account.Player, "headFrame"));
                rows.Add(_Row(card, row));
                if (account == session.Account) mine = rows[rows.Count - 1];
            }
            rows.Sort((a, b) => ((int)b["fight"]).CompareTo((int)a["fight"]));
            JsonData list = World.NewArray();
            for (int i = 0; i < rows.Count; ++i)
            {
                rows[i]["rank"] = i + 1;
                list.Add(rows[i]);
            }
            JsonData rsp = OwnState.Obj("heroID", heroID, "list", list);
            if (mine != null)
            {
                rsp["mine"] = mine;
            }
            session.Send(8301, rsp);
        }

        private static JsonData _Row(JsonData card, JsonData fight)
        {
            return OwnState.Obj("rank", 0, "serverID", OwnState.Int(card, "serverID"), "name", OwnState.Str(card, "name"),
                "icon", OwnState.Int(card, "icon"), "frame", OwnState.Int(card, "frame"), "fight", OwnState.Int(fight, "fight"),
                "win", OwnState.Int(fight, "win"), "kda100", OwnState.Int(fight, "kda100"));
        }
    }
}
