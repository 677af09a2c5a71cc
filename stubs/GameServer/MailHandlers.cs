// Stand-in for the game's servers, which are not in the repo: the game server's mail.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Mail (6601 notice at login, 6602 read, 6603 attachments, 6604 delete). Seed section "mails" (each account's
    /// own: list {instanceID, type, title, message, receiveTime, read, items {type (prop class), id, count}}). Taking
    /// the attachments gives them (coin and diamond classes as money, other items by id) and empties the mail's items.
    /// </summary>
    public class MailHandlers : IHandlers
    {
        private const int CLASS_COIN = 24;
        private const int CLASS_DIAMOND = 25;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 6602, _OnRead);
            server.Handlers.On(ServerKind.Game, 6603, _OnGetAccessories);
            server.Handlers.On(ServerKind.Game, 6604, _OnDelete);
            server.Handlers.OnGameLogin(s => s.Send(6601, OwnState.Obj("list", _Mails(s))));
        }

        private static JsonData _Mails(Session session)
        {
            return OwnState.List(OwnState.Own(session, "mails"), "list");
        }

        /// <summary>
        /// {list[]: mail ids}: they are read; nothing is answered.
        /// </summary>
        private static void _OnRead(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            foreach (int id in OwnState.Ints(body, "list"))
            {
                JsonData mail = OwnState.Find(_Mails(session), "instanceID", id);
                if (mail != null) mail["read"] = true;
            }
        }

        /// <summary>
        /// {instanceID}: {result (0 given, 1 no such mail or nothing attached), instanceID}.
        /// </summary>
        private static void _OnGetAccessories(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int id = OwnState.Int(body, "instanceID");
            JsonData mail = OwnState.Find(_Mails(session), "instanceID", id);
            if (mail == null || OwnState.List(mail, "items").Count == 0)
            {
                session.Send(6603, OwnState.Obj("result", 1, "instanceID", id));
                return;
            }
            foreach (JsonData item in mail["items"])
            {
                int type = OwnState.Int(item, "type");
                int count = OwnState.Int(item, "count");
                if (type == CLASS_COIN || type == CLASS_DIAMOND)
                {
                    OwnState.AddMoney(session, type == CLASS_COIN ? "charGold" : "charCredit", count);
                }
                else
                {
                    DepotHandlers.Give(session, OwnState.Int(item, "id"), count);
                }
            }
            mail["items"] = World.NewArray();
            mail["read"] = true;
            session.Send(6603, OwnState.Obj("result", 0, "instanceID", id));
        }

        /// <summary>
        /// {instanceID}: {result (0 deleted, 1 no such mail), instanceID}.
        /// </summary>
        private static void _OnDelete(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int id = OwnState.Int(body, "instanceID");
            int removed = OwnState.RemoveAll(OwnState.Own(session, "mails"), "list", m => OwnState.Int(m, "instanceID") == id);
            session.Send(6604, OwnState.Obj("result", removed > 0 ? 0 : 1, "instanceID", id));
        }
    }
}
