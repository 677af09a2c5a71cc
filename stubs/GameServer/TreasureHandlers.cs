// Stand-in for the game's servers, which are not in the repo: the game server's treasure digs.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Treasure digs (7901 raffle, 7902 free times). A single dig (raffle types 1 and 4) costs the client's
    /// TreasureData UnitPrice of its cost type (1 gold, 2 diamonds), a batch (2 and 3) the WholesalePrice for ten
    /// digs; a single dig is free once the cost type's free time has come, which then starts again. Each dig draws an
    /// item of the seed's "treasurePool" (items {itemID, count, quality, duration, heroExchange, weight}) and gives
    /// it. Seed sections: "treasure" (each account's own: coinFreeAt, diamondFreeAt, unix seconds), "treasureFreeSeconds".
    /// </summary>
    public class TreasureHandlers : IHandlers
    {
        private const int COST_COIN = 1;
        private const int COST_DIAMOND = 2;
        private const int NOT_ENOUGH_DIAMONDS = 1045;
        private const int NOT_ENOUGH_GOLD = 1046;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7901, _OnRaffle);
            server.Handlers.On(ServerKind.Game, 7902, (s, b) => { if (s.Account != null) s.Send(7902, _FreeTime(s)); });
        }

        private static JsonData _FreeTime(Session session)
        {
            JsonData own = OwnState.Own(session, "treasure");
            long now = OwnState.Now();
            return OwnState.Obj("coinTime", (int)Math.Max(0, OwnState.Long(own, "coinFreeAt") - now),
                "diamondTime", (int)Math.Max(0, OwnState.Long(own, "diamondFreeAt") - now));
        }

        /// <summary>
        /// {costType, raffleType}: {result (0 dug, 1 no such price, 1046 too little gold, 1045 too few diamonds), items[]}.
        /// </summary>
        private static void _OnRaffle(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int costType = OwnState.Int(body, "costType");
            int raffleType = OwnState.Int(body, "raffleType");
            bool single = raffleType == 1 || raffleType == 4;
            JsonData price = OwnState.Row(session.Server, "TreasureData", "CostType", costType);
            JsonData own = OwnState.Own(session, "treasure");
            string freeKey = costType == COST_COIN ? "coinFreeAt" : "diamondFreeAt";
            bool free = single && (costType == COST_COIN || costType == COST_DIAMOND) && OwnState.Long(own, freeKey) <= OwnState.Now();
            int cost = OwnState.Int(price, single ? "UnitPrice" : "WholesalePrice");
            int result = price == null || (costType != COST_COIN && costType != COST_DIAMOND) ? 1
                : !free && !OwnState.Pay(session, costType == COST_COIN ? "charGold" : "charCredit", cost)
                    ? (costType == COST_COIN ? NOT_ENOUGH_GOLD : NOT_ENOUGH_DIAMONDS) : 0;
            if (result != 0)
            {
                session.Send(7901, OwnState.Obj("result", result, "items", World.NewArray()));
                return;
            }
            if (free)
            {
                own[freeKey] = OwnState.Now() + (long)(int)session.Server.World.Section("treasureFreeSeconds");
            }
            JsonData items = World.NewArray();
            for (int i = 0; i < (single ? 1 : 10); ++i)
            {
                JsonData item = _Draw(session.Server.World);
                if (item == null) continue;
                DepotHandlers.Give(session, OwnState.Int(item, "itemID"), OwnState.Int(item, "count"));
                items.Add(OwnState.Obj("itemID", OwnState.Int(item, "itemID"), "count", OwnState.Int(item, "count"),
                    "quality", OwnState.Int(item, "quality"), "duration", OwnState.Int(item, "duration"), "heroExchange", OwnState.Bool(item, "heroExchange")));
            }
            session.Send(7901, OwnState.Obj("result", 0, "items", items));
        }

        /// <summary>
        /// An item of the pool, drawn by weight (null when the pool is empty).
        /// </summary>
        private static JsonData _Draw(World world)
        {
            JsonData pool = world.Section("treasurePool");
            int total = 0;
            for (int i = 0; pool != null && i < pool.Count; ++i) total += Math.Max(0, OwnState.Int(pool[i], "weight"));
            if (total == 0)
            {
                return null;
            }
            int pick = world.NextInt() % total;
            for (int i = 0; ; ++i)
            {
                pick -= Math.Max(0, OwnState.Int(pool[i], "weight"));
                if (pick < 0) return pool[i];
            }
        }
    }
}
