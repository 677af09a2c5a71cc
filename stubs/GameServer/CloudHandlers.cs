// Stand-in for the game's servers, which are not in the repo: the game server's cloud store (shares of an item, one
// buyer wins it).
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Cloud store (6401-6405): the items of the period, my shares, an item's detail and past winners, and buying
    /// shares with diamonds (cost type 1) or gold (2). When an item's last share is sold a buyer is drawn, weighted by
    /// shares (the shares sold before the seed's are a stand-in player's). Seed sections: "cloud" (periodHours, list
    /// {keyId, itemId, costType, costUnit, maxBuyTimes, maxTimesPerOne, hasBuyTimes, winnerId, otherBuyer}, awards by
    /// key id {period, name, buyNum}) and "cloudBuys" (each account's own list {keyId, itemId, buyNum, buyStatus:
    /// 0 waiting, 1 won, 2 not won}, and buyTimes: the buys made, told with the player's data). The item won is the bag's
    /// to give, not kept here.
    /// </summary>
    public class CloudHandlers : IHandlers
    {
        private const int NOT_ENOUGH_DIAMONDS = 1045;
        private const int NOT_ENOUGH_GOLD = 1046;

        private readonly Random m_random = new Random();

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 6401, _OnStoreInfo);
            server.Handlers.On(ServerKind.Game, 6402, _OnBuyList);
            server.Handlers.On(ServerKind.Game, 6403, _OnDetail);
            server.Handlers.On(ServerKind.Game, 6404, _OnAwardList);
            server.Handlers.On(ServerKind.Game, 6405, _OnBuy);
        }

        /// <summary>
        /// {}: the period (from today's start, the seed's hours long) and its items.
        /// </summary>
        private static void _OnStoreInfo(Session session, JsonData body)
        {
            JsonData cloud = session.Server.World.Section("cloud");
            long begin = new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds();
            JsonData list = World.NewArray();
            JsonData items = OwnState.List(cloud, "list");
            for (int i = 0; i < items.Count; ++i) list.Add(HallPlayers.Without(items[i], "otherBuyer"));
            JsonData rsp = World.NewObject();
            rsp["beginTime"] = begin;
            rsp["endTime"] = begin + 3600L * (int)cloud["periodHours"];
            rsp["list"] = list;
            session.Send(6401, rsp);
        }

        /// <summary>
        /// {}: the shares I bought and what became of them.
        /// </summary>
        private static void _OnBuyList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData rsp = World.NewObject();
            rsp["list"] = OwnState.List(OwnState.Own(session, "cloudBuys"), "list");
            session.Send(6402, rsp);
        }

        /// <summary>
        /// {keyId}: the shares sold of the item and its winner.
        /// </summary>
        private static void _OnDetail(Session session, JsonData body)
        {
            JsonData item = _Item(session, (int)body["keyId"]);
            if (item == null) return;
            JsonData rsp = World.NewObject();
            rsp["keyId"] = item["keyId"];
            rsp["hasBuyTimes"] = item["hasBuyTimes"];
            rsp["winnerId"] = item["winnerId"];
            session.Send(6403, rsp);
        }

        /// <summary>
        /// {keyId}: the item's past winners.
        /// </summary>
        private static void _OnAwardList(Session session, JsonData body)
        {
            JsonData awards = session.Server.World.Section("cloud")["awards"];
            string key = ((int)body["keyId"]).ToString();
            JsonData rsp = World.NewObject();
            rsp["keyId"] = (int)body["keyId"];
            rsp["list"] = awards.ContainsKey(key) ? awards[key] : World.NewArray();
            session.Send(6404, rsp);
        }

        /// <summary>
        /// {keyId, buyNum, costType}: shares of an item on sale, within what is left and my limit, paid at the item's
        /// unit cost (result 0; 1 none left or past my limit, 1046 too little gold, 1045 too few diamonds); the last share
        /// draws the winner.
        /// </summary>
        private void _OnBuy(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData item = _Item(session, (int)body["keyId"]);
            int count = (int)body["buyNum"];
            JsonData buys = OwnState.List(OwnState.Own(session, "cloudBuys"), "list");
            JsonData mine = item == null ? null : OwnState.Find(buys, "keyId", (int)item["keyId"]);
            int bought = mine == null ? 0 : (int)mine["buyNum"];
            int result = item != null && count > 0 && (int)item["winnerId"] == 0
                && (int)item["hasBuyTimes"] + count <= (int)item["maxBuyTimes"] && bought + count <= (int)item["maxTimesPerOne"] ? 0 : 1;
            if (result == 0 && !OwnState.Pay(session, (int)item["costType"] == 2 ? "charGold" : "charCredit", (int)item["costUnit"] * count))
            {
                result = (int)item["costType"] == 2 ? NOT_ENOUGH_GOLD : NOT_ENOUGH_DIAMONDS;
            }
            if (result == 0)
            {
                if (mine == null)
                {
                    mine = World.NewObject();
                    mine["keyId"] = item["keyId"];
                    mine["itemId"] = item["itemId"];
                    mine["buyNum"] = 0;
                    mine["buyStatus"] = 0;
                    buys.Add(mine);
                }
                mine["buyNum"] = bought + count;
                JsonData own = OwnState.Own(session, "cloudBuys");
                own["buyTimes"] = OwnState.Int(own, "buyTimes") + 1;
                LoginHandlers.SendUserData(session);
                item["hasBuyTimes"] = (int)item["hasBuyTimes"] + count;
                if ((int)item["hasBuyTimes"] == (int)item["maxBuyTimes"])
                {
                    _Draw(session, item);
                }
            }
            JsonData rsp = World.NewObject();
            rsp["result"] = result;
            rsp["keyId"] = (int)body["keyId"];
            session.Send(6405, rsp);
        }

        /// <summary>
        /// Draws the winner among the accounts' shares and the stand-in buyer's (the rest); every account's shares
        /// are marked won or not, and the winner is added to the item's awards.
        /// </summary>
        private void _Draw(Session session, JsonData item)
        {
            World world = session.Server.World;
            int ticket = m_random.Next((int)item["maxBuyTimes"]);
            int winner = (int)item["otherBuyer"];
            string winnerName = OwnState.Str(HallPlayers.Card(world, winner), "name");
            int winnerShares = (int)item["maxBuyTimes"];
            foreach (Account account in world.Accounts)
            {
                JsonData share = account.Player.ContainsKey("cloudBuys")
                    ? OwnState.Find(OwnState.List(account.Player["cloudBuys"], "list"), "keyId", (int)item["keyId"]) : null;
                if (share == null) continue;
                share["buyStatus"] = 2;
                if (winner == (int)item["otherBuyer"]) winnerShares -= (int)share["buyNum"];
                if (ticket >= 0 && ticket < (int)share["buyNum"])
                {
                    share["buyStatus"] = 1;
                    winner = account.CharId;
                    winnerName = (string)account.Player["charName"];
                    winnerShares = (int)share["buyNum"];
                }
                ticket -= (int)share["buyNum"];
            }
            item["winnerId"] = winner;
            JsonData awards = world.Section("cloud")["awards"];
            string key = ((int)item["keyId"]).ToString();
            if (!awards.ContainsKey(key)) awards[key] = World.NewArray();
            JsonData award = World.NewObject();
            award["period"] = awards[key].Count + 1;
            award["name"] = winnerName;
            award["buyNum"] = winnerShares;
            awards[key].Add(award);
        }

        private static JsonData _Item(Session session, int keyId)
        {
            return OwnState.Find(OwnState.List(session.Server.World.Section("cloud"), "list"), "keyId", keyId);
        }
    }
}
