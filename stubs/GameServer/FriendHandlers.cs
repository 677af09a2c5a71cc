// Stand-in for the game's servers, which are not in the repo: the game server's friends.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Friends (6101-6111): the list, states, search, adds (also from the recruit list, 7804), applications, deletes,
    /// one friend's info and the limit.
    /// Seed sections: "players" (the other players' cards), "friends" (each account's own copy: list and applies,
    /// char ids; expendTime) and "friendRules" (baseLimit, perExpend, expendCost by cost type: the money and
    /// price, as the client's CommonParam.lua has them), "friendRoomsClosed" (the 6111 notice). A stand-in player
    /// answers at once: an add makes the friend, told by 6102.
    /// </summary>
    public class FriendHandlers : IHandlers
    {
        private const int MSG_FRIEND_LIST = 6101;
        private const int MSG_FRIEND_NOTIFY = 6102;
        private const int NOTIFY_ADD = 1;
        private const int NOTIFY_REMOVE = 2;

        public void Register(Server server)
        {
            server.Handlers.OnGameLogin(_SendLoginNotices);
            server.Handlers.On(ServerKind.Game, MSG_FRIEND_LIST, _OnFriendList);
            server.Handlers.On(ServerKind.Game, 6103, _OnFriendState);
            server.Handlers.On(ServerKind.Game, 6104, _OnSearch);
            server.Handlers.On(ServerKind.Game, 6105, _OnAddFriend);
            server.Handlers.On(ServerKind.Game, 7804, _OnAddFriend);
            server.Handlers.On(ServerKind.Game, 6106, _OnAnswerApply);
            server.Handlers.On(ServerKind.Game, 6107, _OnDeleteFriend);
            server.Handlers.On(ServerKind.Game, 6108, _OnApplyList);
            server.Handlers.On(ServerKind.Game, 6109, _OnFriendInfo);
            server.Handlers.On(ServerKind.Game, 6110, _OnExpendLimit);
        }

        /// <summary>
        /// The notice of a login: the friend rooms closed now (6111; seed section "friendRoomsClosed").
        /// </summary>
        private static void _SendLoginNotices(Session session)
        {
            JsonData notice = World.NewObject();
            notice["closed"] = session.Server.World.Section("friendRoomsClosed") ?? World.NewArray();
            session.Send(6111, notice);
        }

        /// <summary>
        /// {}: every friend's card, the limit and the expansions bought.
        /// </summary>
        private static void _OnFriendList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData friends = OwnState.Own(session, "friends");
            JsonData rsp = World.NewObject();
            rsp["list"] = _Cards(session, OwnState.List(friends, "list"));
            rsp["limit"] = _Limit(session);
            rsp["expendTime"] = OwnState.Int(friends, "expendTime");
            session.Send(MSG_FRIEND_LIST, rsp);
        }

        /// <summary>
        /// {}: each friend's status and the game it watches or plays.
        /// </summary>
        private static void _OnFriendState(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData list = World.NewArray();
            foreach (JsonData card in _Cards(session, OwnState.List(OwnState.Own(session, "friends"), "list")))
            {
                JsonData state = World.NewObject();
                state["charID"] = card["charID"];
                state["status"] = OwnState.Int(card, "status");
                state["obID"] = OwnState.Int(card, "obID");
                list.Add(state);
            }
            JsonData rsp = World.NewObject();
            rsp["list"] = list;
            session.Send(6103, rsp);
        }

        /// <summary>
        /// {name}: the other players whose account number (the char id followed by the 3-digit server id, as the
        /// add-friend page takes it) is the text, or whose name holds it (case ignored); none found: result 4 (ErrorData
        /// "No player was found.").
        /// </summary>
        private static void _OnSearch(Session session, JsonData body)
        {
            if (session.Account == null) return;
            string name = (string)body["name"];
            JsonData list = World.NewArray();
            foreach (JsonData card in HallPlayers.All(session.Server.World))
            {
                string account = OwnState.Int(card, "charID") + OwnState.Int(card, "serverID").ToString("D3");
                if (OwnState.Int(card, "charID") != session.Account.CharId && name.Length > 0
                    && (account == name || OwnState.Str(card, "name").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    list.Add(_WithCorps(session.Server.World, card));
                }
            }
            JsonData rsp = World.NewObject();
            rsp["result"] = list.Count == 0 ? 4 : 0;
            rsp["list"] = list;
            session.Send(6104, rsp);
        }

        /// <summary>
        /// {charID, serverID} (6105, or 7804 from the recruit list): the player becomes a friend (a stand-in player
        /// agrees at once; an account gets me as a friend too), told by 6102; a friend already is told so again.
        /// </summary>
        private static void _OnAddFriend(Session session, JsonData body)
        {
            if (session.Account == null) return;
            _MakeFriends(session, (int)body["charID"]);
        }

        /// <summary>
        /// {charID, serverID, agree}: the application goes; agreed, the player becomes a friend (6102). Answered with
        /// {charID, agree, result}: 0, or 1 (ErrorData "The request was refused.") for no such application.
        /// </summary>
        private static void _OnAnswerApply(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int charId = (int)body["charID"];
            JsonData friends = OwnState.Own(session, "friends");
            bool applied = OwnState.RemoveAll(friends, "applies", a => (int)a == charId) > 0;
            if (applied && (bool)body["agree"])
            {
                _MakeFriends(session, charId);
            }
            JsonData rsp = World.NewObject();
            rsp["charID"] = charId;
            rsp["agree"] = (bool)body["agree"];
            rsp["result"] = applied ? 0 : 1;
            session.Send(6106, rsp);
        }

        /// <summary>
        /// {charID, serverID}: the friend goes from both lists, told by 6102.
        /// </summary>
        private static void _OnDeleteFriend(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int charId = (int)body["charID"];
            if (OwnState.RemoveAll(OwnState.Own(session, "friends"), "list", f => (int)f == charId) > 0)
            {
                _Notify(session, NOTIFY_REMOVE, HallPlayers.Card(session.Server.World, charId) ?? _Id(charId));
            }
            Account other = session.Server.World.FindChar(charId);
            if (other != null && other.Player.ContainsKey("friends")
                && OwnState.RemoveAll(other.Player["friends"], "list", f => (int)f == session.Account.CharId) > 0)
            {
                foreach (Session s in OwnState.SessionsOf(session.Server, charId))
                {
                    _Notify(s, NOTIFY_REMOVE, HallPlayers.Card(session.Account));
                }
            }
        }

        /// <summary>
        /// {}: the cards of the players who asked to be my friends.
        /// </summary>
        private static void _OnApplyList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData rsp = World.NewObject();
            rsp["list"] = _Cards(session, OwnState.List(OwnState.Own(session, "friends"), "applies"));
            session.Send(6108, rsp);
        }

        /// <summary>
        /// {charID, serverID}: that player's card.
        /// </summary>
        private static void _OnFriendInfo(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData card = HallPlayers.Card(session.Server.World, (int)body["charID"]);
            if (card != null)
            {
                session.Send(6109, _WithCorps(session.Server.World, card));
            }
        }

        /// <summary>
        /// {costType}: one more expansion of the limit, paid at the rules' price of that cost type (2 = diamonds) times
        /// the expansions so far plus one.
        /// </summary>
        private static void _OnExpendLimit(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData friends = OwnState.Own(session, "friends");
            JsonData rules = session.Server.World.Section("friendRules");
            int costType = (int)body["costType"];
            int times = OwnState.Int(friends, "expendTime");
            JsonData costs = rules["expendCost"];
            JsonData cost = costs.ContainsKey(costType.ToString()) ? costs[costType.ToString()] : null;
            JsonData rsp = World.NewObject();
            if (cost == null || !OwnState.Pay(session, (string)cost["money"], (int)cost["price"] * (times + 1)))
            {
                rsp["result"] = 1;
                session.Send(6110, rsp);
                return;
            }
            friends["expendTime"] = times + 1;
            rsp["result"] = 0;
            rsp["expendTime"] = times + 1;
            rsp["limit"] = _Limit(session);
            session.Send(6110, rsp);
        }

        private static void _MakeFriends(Session session, int charId)
        {
            World world = session.Server.World;
            JsonData card = HallPlayers.Card(world, charId);
            JsonData list = OwnState.List(OwnState.Own(session, "friends"), "list");
            if (card == null || charId == session.Account.CharId)
            {
                return;
            }
            if (HallPlayers.Has(list, charId))
            {
                // already a friend: the add is answered with his card, as a new friend's is
                _Notify(session, NOTIFY_ADD, card);
                return;
            }
            list.Add(charId);
            OwnState.RemoveAll(OwnState.Own(session, "friends"), "applies", a => (int)a == charId);
            _Notify(session, NOTIFY_ADD, card);
            Account other = world.FindChar(charId);
            if (other != null)
            {
                if (!other.Player.ContainsKey("friends"))
                {
                    other.Player["friends"] = World.Copy(world.Section("friends"));
                }
                JsonData otherList = OwnState.List(other.Player["friends"], "list");
                if (!HallPlayers.Has(otherList, session.Account.CharId))
                {
                    otherList.Add(session.Account.CharId);
                    foreach (Session s in OwnState.SessionsOf(session.Server, charId))
                    {
                        _Notify(s, NOTIFY_ADD, HallPlayers.Card(session.Account));
                    }
                }
            }
        }

        private static void _Notify(Session session, int type, JsonData card)
        {
            JsonData notice = World.NewObject();
            notice["type"] = type;
            notice["friend"] = _WithCorps(session.Server.World, card);
            session.Send(MSG_FRIEND_NOTIFY, notice);
        }

        private static JsonData _Cards(Session session, JsonData charIds)
        {
            JsonData cards = World.NewArray();
            for (int i = 0; i < charIds.Count; ++i)
            {
                JsonData card = HallPlayers.Card(session.Server.World, (int)charIds[i]);
                if (card != null) cards.Add(_WithCorps(session.Server.World, card));
            }
            return cards;
        }

        /// <summary>
        /// The card with the icon and server of the player's corps.
        /// </summary>
        private static JsonData _WithCorps(World world, JsonData card)
        {
            JsonData corps = CorpsHandlers.CorpsOf(world, OwnState.Int(card, "charID"));
            JsonData friend = HallPlayers.Without(card);
            friend["corpsIconID"] = corps == null ? 0 : (int)corps["iconID"];
            friend["corpsServerID"] = corps == null ? 0 : (int)corps["serverID"];
            return friend;
        }

        private static JsonData _Id(int charId)
        {
            JsonData id = World.NewObject();
            id["charID"] = charId;
            return id;
        }

        private static int _Limit(Session session)
        {
            JsonData rules = session.Server.World.Section("friendRules");
            return (int)rules["baseLimit"] + (int)rules["perExpend"] * OwnState.Int(OwnState.Own(session, "friends"), "expendTime");
        }
    }
}
