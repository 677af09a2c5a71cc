// Stand-in for the game's servers, which are not in the repo: the hall's requests of the game server (server configs,
// pre-battle equipment builds, the fight-king list, the streamer info, offline battle results).
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Config (1501 → 1502), equipment builds (1401 → 1402, 1403 → 1404), build ranks (1405 → 1406), fight kings
    /// (1601 → 1602), streamer info (1201 → 1202), offline battle results (2901, kept). Seed sections: "configs"
    /// ({"type": data}), "prepareRanks" ({"heroId": ranks[]}), "fightKings" (list), "fightKingsPage"; and in "player":
    /// "prepareEquip" (kinds[]), "chocolates".
    /// </summary>
    public class HallHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 1501, _OnConfig);
            server.Handlers.On(ServerKind.Game, 1401, _OnEquipList);
            server.Handlers.On(ServerKind.Game, 1403, _OnSetEquip);
            server.Handlers.On(ServerKind.Game, 1405, _OnRankList);
            server.Handlers.On(ServerKind.Game, 1601, _OnKingList);
            server.Handlers.On(ServerKind.Game, 1201, _OnAfreecaInfo);
            server.Handlers.On(ServerKind.Game, 2901, _OnOfflineResult);
        }

        /// <summary>
        /// {type}: the seed's config of that type ({} when it has none).
        /// </summary>
        private static void _OnConfig(Session session, JsonData body)
        {
            JsonData configs = session.Server.World.Section("configs");
            string type = ((int)body["type"]).ToString();
            JsonData rsp = World.NewObject();
            rsp["type"] = (int)body["type"];
            rsp["data"] = configs != null && configs.ContainsKey(type) ? configs[type] : World.NewObject();
            session.Send(1502, rsp);
        }

        /// <summary>
        /// {}: the player's builds for each battle kind.
        /// </summary>
        private static void _OnEquipList(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData rsp = World.NewObject();
            rsp["kinds"] = session.Account.Player["prepareEquip"];
            session.Send(1402, rsp);
        }

        /// <summary>
        /// {mapId, heroId, items[]}: the hero's build for the kind of that map is replaced (result 1 when no kind has
        /// that map).
        /// </summary>
        private static void _OnSetEquip(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData rsp = World.Copy(body);
            rsp["result"] = 1;
            foreach (JsonData kind in session.Account.Player["prepareEquip"])
            {
                if ((int)kind["mapId"] != (int)body["mapId"])
                {
                    continue;
                }
                JsonData builds = World.NewArray();
                foreach (JsonData build in kind["builds"])
                {
                    if ((int)build["heroId"] != (int)body["heroId"]) builds.Add(build);
                }
                JsonData added = World.NewObject();
                added["heroId"] = (int)body["heroId"];
                added["items"] = World.Copy(body["items"]);
                builds.Add(added);
                kind["builds"] = builds;
                rsp["result"] = 0;
            }
            session.Send(1404, rsp);
        }

        /// <summary>
        /// {show, type, mapId, heroId}: the seed's ranked builds of that hero.
        /// </summary>
        private static void _OnRankList(Session session, JsonData body)
        {
            JsonData ranks = session.Server.World.Section("prepareRanks");
            string hero = ((int)body["heroId"]).ToString();
            JsonData rsp = World.NewObject();
            rsp["show"] = (bool)body["show"];
            rsp["type"] = (int)body["type"];
            rsp["heroId"] = (int)body["heroId"];
            rsp["ranks"] = ranks != null && ranks.ContainsKey(hero) ? ranks[hero] : World.NewArray();
            session.Send(1406, rsp);
        }

        /// <summary>
        /// {start}: the next page of the fight-king list from that index, and the player's own entry when he is in it.
        /// </summary>
        private static void _OnKingList(Session session, JsonData body)
        {
            JsonData kings = session.Server.World.Section("fightKings");
            int page = (int)session.Server.World.Section("fightKingsPage");
            JsonData rsp = World.NewObject();
            rsp["list"] = World.NewArray();
            for (int i = (int)body["start"]; i >= 0 && i < kings.Count && i < (int)body["start"] + page; ++i)
            {
                rsp["list"].Add(kings[i]);
            }
            foreach (JsonData king in kings)
            {
                if (session.Account != null && (string)king["charName"] == (string)session.Account.Player["charName"])
                {
                    rsp["me"] = king;
                }
            }
            session.Send(1602, rsp);
        }

        /// <summary>
        /// {bjName, iconUrl}: kept with the player; new when he had none; his chocolates.
        /// </summary>
        private static void _OnAfreecaInfo(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData player = session.Account.Player;
            JsonData rsp = World.NewObject();
            rsp["isNewAccount"] = !player.ContainsKey("afreeca");
            player["afreeca"] = World.Copy(body);
            rsp["chocolates"] = player["chocolates"];
            session.Send(1202, rsp);
        }

        /// <summary>
        /// {records[]}: kept with the player; nothing is answered.
        /// </summary>
        private static void _OnOfflineResult(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData player = session.Account.Player;
            if (!player.ContainsKey("offlineRecords"))
            {
                player["offlineRecords"] = World.NewArray();
            }
            foreach (JsonData record in body["records"])
            {
                player["offlineRecords"].Add(World.Copy(record));
            }
        }
    }
}
