// Stand-in for the game's servers, which are not in the repo: the game server's bag (depot), its boxes and what it gives.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The bag (9201 notice at login, 9202 notice for each change, 9203 sale) and the giving of items: an item of the
    /// coin or diamond class of the client's BattlePropData table adds to the player's gold or diamonds, any other goes
    /// to the bag. Seed section "depot" (each account's own: nextInstanceID, items {instanceID, itemID, count, bagType,
    /// bagId}). A sale takes the items out and pays their SellMoney in gold. Opening a box of the bag (1103 {instanceId}
    /// → 1104 {result, items[]: {itemID, count}}) uses one up (9202) and gives what the section "boxes" says it holds (by
    /// the box's item id: {itemID, count}); anything that is not a box the player holds gives result 1.
    /// </summary>
    public class DepotHandlers : IHandlers
    {
        private const int CLASS_COIN = 24;
        private const int CLASS_DIAMOND = 25;
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 9203, _OnSell);
            server.Handlers.On(ServerKind.Game, 1103, _OnOpenBox);
            server.Handlers.OnGameLogin(s => s.Send(9201, OwnState.Obj("items", OwnState.List(OwnState.Own(s, "depot"), "items"))));
        }

        /// <summary>
        /// Gives count of the item to the player (money, or the bag with a 9202 notice).
        /// </summary>
        public static void Give(Session session, int itemID, int count)
        {
            int cls = OwnState.Int(OwnState.Row(session.Server, "BattlePropData", "ID", itemID), "Class");
            if (cls == CLASS_COIN || cls == CLASS_DIAMOND)
            {
                OwnState.AddMoney(session, cls == CLASS_COIN ? "charGold" : "charCredit", count);
                return;
            }
            JsonData depot = OwnState.Own(session, "depot");
            JsonData item = OwnState.Find(OwnState.List(depot, "items"), "itemID", itemID);
            if (item == null)
            {
                int id = Math.Max(1, OwnState.Int(depot, "nextInstanceID"));
                depot["nextInstanceID"] = id + 1;
                item = OwnState.Obj("instanceID", id, "itemID", itemID, "count", 0, "bagType", 0, "bagId", 0);
                depot["items"].Add(item);
            }
            item["count"] = OwnState.Int(item, "count") + count;
            session.Send(9202, item);
        }

        /// <summary>
        /// {items[]: instance ids}: the items held are sold; {result, items[] sold}.
        /// </summary>
        private static void _OnSell(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData depot = OwnState.Own(session, "depot");
            List<int> asked = OwnState.Ints(body, "items");
            List<int> sold = new List<int>();
            int money = 0;
            OwnState.RemoveAll(depot, "items", item =>
            {
                if (!asked.Contains(OwnState.Int(item, "instanceID"))) return false;
                sold.Add(OwnState.Int(item, "instanceID"));
                money += OwnState.Int(OwnState.Row(session.Server, "BattlePropData", "ID", OwnState.Int(item, "itemID")), "SellMoney") * OwnState.Int(item, "count");
                return true;
            });
            OwnState.AddMoney(session, "charGold", money);
            session.Send(9203, OwnState.Obj("result", sold.Count > 0 ? 0 : 1, "items", OwnState.IntArray(sold)));
        }

        /// <summary>
        /// {instanceId}: a box of the bag is opened (result 0) and what it holds is given; else result 1.
        /// </summary>
        private static void _OnOpenBox(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData depot = OwnState.Own(session, "depot");
            JsonData box = OwnState.Find(OwnState.List(depot, "items"), "instanceID", OwnState.Int(body, "instanceId"));
            JsonData boxes = session.Server.World.Section("boxes");
            string key = box == null ? string.Empty : OwnState.Int(box, "itemID").ToString();
            if (box == null || boxes == null || !boxes.ContainsKey(key) || OwnState.Int(box, "count") <= 0)
            {
                session.Send(1104, OwnState.Obj("result", 1));
                return;
            }
            box["count"] = OwnState.Int(box, "count") - 1;
            session.Send(9202, box);
            if (OwnState.Int(box, "count") == 0)
            {
                OwnState.RemoveAll(depot, "items", item => item == box);
            }
            foreach (JsonData given in boxes[key])
            {
                Give(session, OwnState.Int(given, "itemID"), OwnState.Int(given, "count"));
            }
            session.Send(1104, OwnState.Obj("result", 0, "items", boxes[key]));
        }
    }
}
