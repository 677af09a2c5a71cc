// Stand-in for the game's servers, which are not in the repo: the game server's chips and their exchange store.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Chips (7501 notice at login and when they change, 7502 store, 7503 exchange). Seed sections "chips" (each
    /// account's own: list {type, count}) and "chipStore" (each account's own: key, items {itemID, chipType,
    /// chipCount, stock (-1 unlimited)}). An exchange takes the chips and gives the item.
    /// </summary>
    public class ChipHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7502, (s, b) => { if (s.Account != null) s.Send(7502, OwnState.Own(s, "chipStore")); });
            server.Handlers.On(ServerKind.Game, 7503, _OnExchange);
            server.Handlers.OnGameLogin(s => s.Send(7501, OwnState.Obj("list", OwnState.List(OwnState.Own(s, "chips"), "list"))));
        }

        /// <summary>
        /// Takes count chips of the type when the player holds them (7501 tells the new count when notify is set: an
        /// exchange's answer has the client take them itself); false else.
        /// </summary>
        public static bool Take(Session session, int type, int count, bool notify)
        {
            if (count <= 0)
            {
                return true;
            }
            JsonData chip = OwnState.Find(OwnState.List(OwnState.Own(session, "chips"), "list"), "type", type);
            if (chip == null || OwnState.Int(chip, "count") < count)
            {
                return false;
            }
            chip["count"] = OwnState.Int(chip, "count") - count;
            if (!notify)
            {
                return true;
            }
            JsonData list = World.NewArray();
            list.Add(chip);
            session.Send(7501, OwnState.Obj("list", list));
            return true;
        }

        /// <summary>
        /// {key, itemID}: {result (0 exchanged, 1 store changed, sold out or too few chips), itemID}.
        /// </summary>
        private static void _OnExchange(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData store = OwnState.Own(session, "chipStore");
            int itemID = OwnState.Int(body, "itemID");
            JsonData item = OwnState.Find(OwnState.List(store, "items"), "itemID", itemID);
            int stock = OwnState.Int(item, "stock", -1);
            if (item == null || OwnState.Int(body, "key") != OwnState.Int(store, "key") || stock == 0
                || !Take(session, OwnState.Int(item, "chipType"), OwnState.Int(item, "chipCount"), false))
            {
                session.Send(7503, OwnState.Obj("result", 1, "itemID", itemID));
                return;
            }
            if (stock > 0)
            {
                item["stock"] = stock - 1;
            }
            DepotHandlers.Give(session, itemID, 1);
            session.Send(7503, OwnState.Obj("result", 0, "itemID", itemID));
        }
    }
}
