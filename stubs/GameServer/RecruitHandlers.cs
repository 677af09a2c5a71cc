// Stand-in for the game's servers, which are not in the repo: the game server's recruitment (employer friends) and
// its store.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Recruitment (7801-7806 but 7804, a friend request). A player who enters his recruiter's char id (7801) is
    /// recruited by him for "recruitDays" days: the recruiter lists him among those he recruited (7802), he lists the
    /// recruiter as the one who recruits him (7803, employerID). Seed sections: "recruit" (each account's own:
    /// employerID, recruits {charID, endTime}, commission), "recruitStore" (each account's own: key, items {itemID,
    /// itemType, commission, validTime, remain (-1 unlimited), canBuy}), "recruitDays". A store item costs its
    /// commission for each one bought and is given.
    /// </summary>
    public class RecruitHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7801, _OnBecomeEmploy);
            server.Handlers.On(ServerKind.Game, 7802, (s, b) => _OnList(s, 7802, true));
            server.Handlers.On(ServerKind.Game, 7803, (s, b) => _OnList(s, 7803, false));
            server.Handlers.On(ServerKind.Game, 7805, (s, b) => { if (s.Account != null) s.Send(7805, OwnState.Own(s, "recruitStore")); });
            server.Handlers.On(ServerKind.Game, 7806, _OnBuy);
        }

        /// <summary>
        /// {charID, serverID}: {result (0, 1 no such player, myself or recruited already), employerID}.
        /// </summary>
        private static void _OnBecomeEmploy(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int charID = OwnState.Int(body, "charID");
            Account recruiter = session.Server.World.FindChar(charID);
            JsonData mine = OwnState.Own(session, "recruit");
            if (recruiter == null || recruiter == session.Account || OwnState.Int(mine, "employerID") != 0)
            {
                session.Send(7801, OwnState.Obj("result", 1, "employerID", OwnState.Int(mine, "employerID")));
                return;
            }
            mine["employerID"] = charID;
            long end = OwnState.Now() + (long)(int)session.Server.World.Section("recruitDays") * 86400;
            OwnState.List(OwnState.Own(session.Server.World, recruiter, "recruit"), "recruits").Add(OwnState.Obj("charID", session.Account.CharId, "endTime", (int)end));
            session.Send(7801, OwnState.Obj("result", 0, "employerID", charID));
        }

        /// <summary>
        /// {}: {employerID, list[]: the players I recruited (mine) or my recruiter, with their cards and end times}.
        /// </summary>
        private static void _OnList(Session session, int msgId, bool mine)
        {
            if (session.Account == null)
            {
                return;
            }
            World world = session.Server.World;
            JsonData own = OwnState.Own(session, "recruit");
            List<KeyValuePair<int, int>> rows = new List<KeyValuePair<int, int>>();
            if (mine)
            {
                foreach (JsonData one in OwnState.List(own, "recruits")) rows.Add(new KeyValuePair<int, int>(OwnState.Int(one, "charID"), OwnState.Int(one, "endTime")));
            }
            else if (OwnState.Int(own, "employerID") != 0)
            {
                Account recruiter = world.FindChar(OwnState.Int(own, "employerID"));
                JsonData me = recruiter == null ? null : OwnState.Find(OwnState.List(OwnState.Own(world, recruiter, "recruit"), "recruits"), "charID", session.Account.CharId);
                rows.Add(new KeyValuePair<int, int>(OwnState.Int(own, "employerID"), OwnState.Int(me, "endTime")));
            }
            JsonData list = World.NewArray();
            foreach (KeyValuePair<int, int> row in rows)
            {
                Account other = world.FindChar(row.Key);
                if (other == null) continue;
                list.Add(OwnState.Obj("charID", row.Key, "serverID", OwnState.Int(other.Player, "serverId"), "name", OwnState.Str(other.Player, "charName"),
                    "head", OwnState.Int(other.Player, "charHead"), "headFrame", OwnState.Int(other.Player, "headFrame"),
                    "country", OwnState.Int(other.Player, "charCountry"), "endTime", row.Value));
            }
            session.Send(msgId, OwnState.Obj("employerID", OwnState.Int(own, "employerID"), "list", list));
        }

        /// <summary>
        /// {key, itemID, count}: {result (0 bought, 1 store changed, sold out or too little commission), itemID}.
        /// </summary>
        private static void _OnBuy(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData store = OwnState.Own(session, "recruitStore");
            JsonData own = OwnState.Own(session, "recruit");
            int itemID = OwnState.Int(body, "itemID");
            int count = Math.Max(1, OwnState.Int(body, "count"));
            JsonData item = OwnState.Find(OwnState.List(store, "items"), "itemID", itemID);
            int remain = OwnState.Int(item, "remain", -1);
            int cost = OwnState.Int(item, "commission") * count;
            if (item == null || OwnState.Int(body, "key") != OwnState.Int(store, "key") || remain >= 0 && remain < count
                || OwnState.Int(own, "commission") < cost)
            {
                session.Send(7806, OwnState.Obj("result", 1, "itemID", itemID));
                return;
            }
            own["commission"] = OwnState.Int(own, "commission") - cost;
            if (remain > 0)
            {
                item["remain"] = remain - count;
            }
            DepotHandlers.Give(session, itemID, count);
            session.Send(7806, OwnState.Obj("result", 0, "itemID", itemID));
        }
    }
}
