// Stand-in for the game's servers, which are not in the repo: the game server's amulets (charms).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Amulets (8101 notice at login, 8102 equip, 8103 level up, 8104 melt). Seed section "amulets" (each account's
    /// own: items {instanceID, itemID}, slots (5 instance ids, 0 empty)). A level up costs the LevelUpCost gold of the
    /// client's AmuletLevelData row and turns the item into the next level's; a melt gives the RecycleCost gold back.
    /// </summary>
    public class AmuletHandlers : IHandlers
    {
        private const int SLOT_NUM = 5;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 8102, _OnEquip);
            server.Handlers.On(ServerKind.Game, 8103, _OnLevelUp);
            server.Handlers.On(ServerKind.Game, 8104, _OnDispose);
            server.Handlers.OnGameLogin(s => s.Send(8101, _List(s, 0)));
        }

        private static JsonData _Own(Session session)
        {
            JsonData own = OwnState.Own(session, "amulets");
            List<int> slots = OwnState.Ints(own, "slots");
            while (slots.Count < SLOT_NUM) slots.Add(0);
            own["slots"] = OwnState.IntArray(slots.GetRange(0, SLOT_NUM));
            return own;
        }

        private static JsonData _List(Session session, int result)
        {
            JsonData own = _Own(session);
            return OwnState.Obj("result", result, "items", OwnState.List(own, "items"), "slots", own["slots"]);
        }

        /// <summary>
        /// {instanceID (0 takes the slot's off), slot}: {result (0, 1 no such slot or amulet), items[], slots[]}.
        /// </summary>
        private static void _OnEquip(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData own = _Own(session);
            int id = OwnState.Int(body, "instanceID");
            int slot = OwnState.Int(body, "slot");
            if (slot < 0 || slot >= SLOT_NUM || id != 0 && OwnState.Find(own["items"], "instanceID", id) == null)
            {
                session.Send(8102, _List(session, 1));
                return;
            }
            List<int> slots = OwnState.Ints(own, "slots");
            int old = slots.IndexOf(id);
            if (id != 0 && old >= 0) slots[old] = 0;
            slots[slot] = id;
            own["slots"] = OwnState.IntArray(slots);
            session.Send(8102, _List(session, 0));
        }

        /// <summary>
        /// {instanceID}: {result (0, 1 no such amulet, last level or too dear), items[], slots[]}.
        /// </summary>
        private static void _OnLevelUp(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData item = OwnState.Find(OwnState.List(_Own(session), "items"), "instanceID", OwnState.Int(body, "instanceID"));
            JsonData row = item == null ? null : OwnState.Row(session.Server, "AmuletLevelData", "ItemID", OwnState.Int(item, "itemID"));
            JsonData next = row == null ? null : OwnState.Table(session.Server, "AmuletLevelData").Find(r => OwnState.Int(r, "ID") == OwnState.Int(row, "ID")
                && OwnState.Int(r, "Level") == OwnState.Int(row, "Level") + 1);
            if (next == null || !OwnState.Pay(session, "charGold", OwnState.Int(row, "LevelUpCost")))
            {
                session.Send(8103, _List(session, 1));
                return;
            }
            item["itemID"] = OwnState.Int(next, "ItemID");
            session.Send(8103, _List(session, 0));
        }

        /// <summary>
        /// {list[]: instance ids}: {result, list[] melted}.
        /// </summary>
        private static void _OnDispose(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData own = _Own(session);
            List<int> asked = OwnState.Ints(body, "list");
            List<int> melted = new List<int>();
            int gold = 0;
            OwnState.RemoveAll(own, "items", item =>
            {
                if (!asked.Contains(OwnState.Int(item, "instanceID"))) return false;
                melted.Add(OwnState.Int(item, "instanceID"));
                gold += OwnState.Int(OwnState.Row(session.Server, "AmuletLevelData", "ItemID", OwnState.Int(item, "itemID")), "RecycleCost");
                return true;
            });
            own["slots"] = OwnState.IntArray(OwnState.Ints(own, "slots").ConvertAll(id => melted.Contains(id) ? 0 : id));
            OwnState.AddMoney(session, "charGold", gold);
            session.Send(8104, OwnState.Obj("result", melted.Count > 0 ? 0 : 1, "list", OwnState.IntArray(melted)));
        }
    }
}
