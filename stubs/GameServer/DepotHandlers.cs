// Stand-in for the game's servers, which are not in the repo: the game server's depot (bag) and its boxes.
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The depot: the whole of it after the game login (9201 {items[]: {instanceID, itemID, count, bagType, bagId}}),
    /// and opening a box it holds (1103 {instanceId} → 1104 {result, items[]: {itemID, count}}): the box is used up
    /// and what it holds goes into the depot, each change told as a depot item (9202). Seed: the player's "depot"
    /// (its items) and the section "boxes" (by the box's item id: the items it holds, {itemID, count}).
    /// </summary>
    public class DepotHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.OnGameLogin(s => s.Send(9201, _Depot(s)));
            server.Handlers.On(ServerKind.Game, 1103, _OnOpenBox);
        }

        private static JsonData _Depot(Session session)
        {
            JsonData depot = World.NewObject();
            depot["items"] = HallPlayers.List(session.Account.Player, "depot");
            return depot;
        }

        /// <summary>
        /// {instanceId}: a box of the depot is opened (result 0) and its items added (stacked on the same item);
        /// anything else that is not a box the player holds gives result 1.
        /// </summary>
        private static void _OnOpenBox(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData items = HallPlayers.List(session.Account.Player, "depot");
            JsonData box = HallPlayers.Find(items, "instanceID", (int)body["instanceId"]);
            JsonData boxes = session.Server.World.Section("boxes");
            string key = box == null ? string.Empty : ((int)box["itemID"]).ToString();
            JsonData rsp = World.NewObject();
            if (box == null || boxes == null || !boxes.ContainsKey(key) || HallPlayers.Int(box, "count", 1) <= 0)
            {
                rsp["result"] = 1;
                session.Send(1104, rsp);
                return;
            }
            box["count"] = HallPlayers.Int(box, "count", 1) - 1;
            session.Send(9202, box);
            if ((int)box["count"] == 0)
            {
                HallPlayers.RemoveAll(session.Account.Player, "depot", e => e == box);
                items = HallPlayers.List(session.Account.Player, "depot");
            }
            foreach (JsonData given in boxes[key])
            {
                JsonData item = null;
                for (int i = 0; i < items.Count && item == null; ++i)
                {
                    if ((int)items[i]["itemID"] == (int)given["itemID"]) item = items[i];
                }
                if (item == null)
                {
                    item = World.NewObject();
                    item["instanceID"] = session.Server.World.NextInt();
                    item["itemID"] = given["itemID"];
                    item["count"] = 0;
                    item["bagType"] = 0;
                    item["bagId"] = 0;
                    items.Add(item);
                }
                item["count"] = HallPlayers.Int(item, "count", 1) + (int)given["count"];
                session.Send(9202, item);
            }
            rsp["result"] = 0;
            rsp["items"] = boxes[key];
            session.Send(1104, rsp);
        }
    }
}
