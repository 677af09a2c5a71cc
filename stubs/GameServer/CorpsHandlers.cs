// Stand-in for the game's servers, which are not in the repo: the game server's corps (guilds).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Corps (5001-5022): create, icon, modify, disband, leave, search and lists, join, members, applications and
    /// invitations. My corps is told by the 5020 notice whenever it changes; a member's change by 5021; a leader's
    /// modify, rank change, kick and answer to an application are answered with their result.
    /// Seed sections: "corps" (nextID and the corps list, each with its members {charID, serverID, status, tickets}
    /// and applies: char ids), "corpsParam" (the 5022 notice, the create cost's money by index and the cooldown after
    /// leaving, seconds), "myCorps" (each account's own: uploaded iconID, canJoinTime, invites {corpsID,
    /// inviterName}). Stand-in players answer at once: an invited one joins.
    /// </summary>
    public class CorpsHandlers : IHandlers
    {
        private const int MSG_MY_CORPS = 5020;
        private const int MSG_MEMBER_INFO = 5021;
        private const int CAPTAIN = 1;
        private const int COCAPTAIN = 2;
        private const int MEMBER = 0;
        private const int TYPE_FIXED = 0;

        public void Register(Server server)
        {
            server.Handlers.OnGameLogin(_SendLoginNotices);
            server.Handlers.On(ServerKind.Game, 5001, _OnCreate);
            server.Handlers.On(ServerKind.Game, 5002, _OnUploadIcon);
            server.Handlers.On(ServerKind.Game, 5003, _OnModify);
            server.Handlers.On(ServerKind.Game, 5004, _OnDisband);
            server.Handlers.On(ServerKind.Game, 5005, _OnLeave);
            server.Handlers.On(ServerKind.Game, 5006, _OnSearch);
            server.Handlers.On(ServerKind.Game, 5007, _OnRecommend);
            server.Handlers.On(ServerKind.Game, 5008, _OnJoin);
            server.Handlers.On(ServerKind.Game, 5009, _OnModifyMemberStatus);
            server.Handlers.On(ServerKind.Game, 5010, _OnKick);
            server.Handlers.On(ServerKind.Game, 5011, _OnRankList);
            server.Handlers.On(ServerKind.Game, 5012, _OnBaseInfo);
            server.Handlers.On(ServerKind.Game, 5013, _OnMemberList);
            server.Handlers.On(ServerKind.Game, 5014, _OnBJLeagueList);
            server.Handlers.On(ServerKind.Game, 5015, _OnDealApply);
            server.Handlers.On(ServerKind.Game, 5017, _OnInviteList);
            server.Handlers.On(ServerKind.Game, 5018, _OnDealInvite);
            server.Handlers.On(ServerKind.Game, 5019, _OnInviteJoin);
        }

        /// <summary>
        /// The notices of a login: the corps rules (5022), my corps (5020), its applications when I lead it (5016)
        /// and my invitations (5017).
        /// </summary>
        private static void _SendLoginNotices(Session session)
        {
            session.Send(5022, HallPlayers.Without(session.Server.World.Section("corpsParam"), "createMoney", "leaveCooldown"));
            _SendMyCorps(session);
            JsonData corps = _MyCorps(session);
            if (corps != null && _Status(corps, session.Account.CharId) != MEMBER)
            {
                _SendApplies(session, corps);
            }
            _OnInviteList(session, null);
        }

        /// <summary>
        /// {name, desc, type, minHonor, costType (1011 crystal, 1004 gold)}: a corps led by me with my uploaded icon,
        /// paid at the rules' create cost, told by 5020, then answered by 5001 {result 0}. A taken name is refused with
        /// error 2, too little money with 1046 (gold) or 1045 (crystal), a corps of mine already with 1, and makes nothing.
        /// </summary>
        private static void _OnCreate(Session session, JsonData body)
        {
            if (session.Account == null) return;
            if (_MyCorps(session) != null)
            {
                session.Send(5001, OwnState.Obj("result", 1));
                return;
            }
            string name = (string)body["name"];
            JsonData all = _All(session);
            for (int i = 0; i < all.Count; ++i)
            {
                if ((string)all[i]["name"] == name)
                {
                    session.Send(5001, OwnState.Obj("result", 2));
                    return;
                }
            }
            JsonData param = session.Server.World.Section("corpsParam");
            int index = (int)body["costType"] == 1004 || (int)body["costType"] == 1 ? 1 : 0;
            if (!OwnState.Pay(session, (string)param["createMoney"][index], (int)param["createCost"][index]))
            {
                session.Send(5001, OwnState.Obj("result", index == 1 ? 1046 : 1045));
                return;
            }
            JsonData section = session.Server.World.Section("corps");
            JsonData corps = World.NewObject();
            corps["corpsID"] = (int)section["nextID"];
            section["nextID"] = (int)section["nextID"] + 1;
            corps["serverID"] = OwnState.Int(session.Account.Player, "serverId");
            corps["name"] = name;
            corps["BJName"] = string.Empty;
            corps["desc"] = (string)body["desc"];
            corps["iconID"] = OwnState.Int(OwnState.Own(session, "myCorps"), "iconID");
            corps["level"] = 1;
            corps["teamScore"] = 0;
            corps["minHonor"] = (int)body["minHonor"];
            corps["maxMemberNum"] = (int)section["maxMemberNum"];
            corps["maxCocaptainNum"] = (int)section["maxCocaptainNum"];
            corps["ticketCount"] = 0;
            corps["type"] = (int)body["type"];
            corps["members"] = World.NewArray();
            corps["applies"] = World.NewArray();
            corps["members"].Add(_Member(session.Account.CharId, OwnState.Int(session.Account.Player, "serverId"), CAPTAIN));
            all.Add(corps);
            _SendMyCorps(session);
            session.Send(5001, OwnState.Obj("result", 0));
        }

        /// <summary>
        /// {icon: base64}: the icon gets a new id, kept for my corps (or the one I will create). Told by 5020.
        /// </summary>
        private static void _OnUploadIcon(Session session, JsonData body)
        {
            if (session.Account == null) return;
            Convert.FromBase64String((string)body["icon"]);
            JsonData section = session.Server.World.Section("corps");
            int iconId = (int)section["nextIconID"];
            section["nextIconID"] = iconId + 1;
            OwnState.Own(session, "myCorps")["iconID"] = iconId;
            JsonData corps = _MyCorps(session);
            if (corps != null && _Status(corps, session.Account.CharId) != MEMBER)
            {
                corps["iconID"] = iconId;
            }
            _SendMyCorps(session);
        }

        /// <summary>
        /// {corpsID, desc, type, minHonor}: my corps' settings, changed by its leaders. Told by 5020, then answered
        /// {result} (1: not a leader of that corps).
        /// </summary>
        private static void _OnModify(Session session, JsonData body)
        {
            JsonData corps = _Led(session, (int)body["corpsID"]);
            if (corps != null)
            {
                corps["desc"] = (string)body["desc"];
                corps["type"] = (int)body["type"];
                corps["minHonor"] = (int)body["minHonor"];
                _SendToMembers(session.Server, corps, s => _SendMyCorps(s));
            }
            session.Send(5003, OwnState.Obj("result", corps == null ? 1 : 0));
        }

        /// <summary>
        /// {corpsID}: my corps ends when its captain asks; every member is told by 5020.
        /// </summary>
        private static void _OnDisband(Session session, JsonData body)
        {
            JsonData corps = _Led(session, (int)body["corpsID"]);
            if (corps == null || _Status(corps, session.Account.CharId) != CAPTAIN) return;
            List<Session> members = _MemberSessions(session.Server, corps);
            OwnState.RemoveAll(session.Server.World.Section("corps"), "list", c => c == corps);
            foreach (Session s in members) _SendMyCorps(s);
        }

        /// <summary>
        /// {corpsID}: I leave my corps and may join another after the rules' cooldown. Told by 5020.
        /// </summary>
        private static void _OnLeave(Session session, JsonData body)
        {
            JsonData corps = _MyCorps(session);
            if (corps == null || (int)corps["corpsID"] != (int)body["corpsID"]) return;
            int charId = session.Account.CharId;
            OwnState.RemoveAll(corps, "members", m => (int)m["charID"] == charId);
            OwnState.Own(session, "myCorps")["canJoinTime"] = OwnState.Now()
                + (int)session.Server.World.Section("corpsParam")["leaveCooldown"];
            _SendMyCorps(session);
        }

        /// <summary>
        /// {name}: the corps whose name holds the text.
        /// </summary>
        private static void _OnSearch(Session session, JsonData body)
        {
            string name = (string)body["name"];
            _SendList(session, 5006, c => name.Length > 0 && ((string)c["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// {}: the corps with room that my honor may join, other than mine.
        /// </summary>
        private static void _OnRecommend(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int honor = OwnState.Int(session.Account.Player, "charHonorValue");
            JsonData mine = _MyCorps(session);
            _SendList(session, 5007, c => c != mine && c["members"].Count < (int)c["maxMemberNum"] && (int)c["minHonor"] <= honor);
        }

        /// <summary>
        /// {corpsID}: a corps of the fixed type takes me at once (told by 5020, before the answer); one that examines
        /// keeps my application for its leaders. 5008 tells the request was taken (result 0).
        /// </summary>
        private static void _OnJoin(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int corpsId = (int)body["corpsID"];
            JsonData corps = OwnState.Find(OwnState.List(session.Server.World.Section("corps"), "list"), "corpsID", corpsId);
            JsonData rsp = World.NewObject();
            rsp["corpsID"] = corpsId;
            if (corps == null || _MyCorps(session) != null || corps["members"].Count >= (int)corps["maxMemberNum"]
                || OwnState.Int(session.Account.Player, "charHonorValue") < (int)corps["minHonor"])
            {
                rsp["result"] = 1;
                session.Send(5008, rsp);
                return;
            }
            rsp["result"] = 0;
            int charId = session.Account.CharId;
            if ((int)corps["type"] == TYPE_FIXED)
            {
                _AddMember(session.Server, corps, charId, OwnState.Int(session.Account.Player, "serverId"));
                _SendMyCorps(session);
            }
            else if (!HallPlayers.Has(OwnState.List(corps, "applies"), charId))
            {
                corps["applies"].Add(charId);
                _SendToMembers(session.Server, corps, s => { if (_Status(corps, s.Account.CharId) != MEMBER) _SendApplies(s, corps); });
            }
            session.Send(5008, rsp);
        }

        /// <summary>
        /// {corpsID, charID, serverID, type (0 promoted, 1 demoted)}: the captain makes a member a cocaptain (while
        /// the corps has room for one) or a cocaptain a member. Told by 5021, then answered {result} (1: refused).
        /// </summary>
        private static void _OnModifyMemberStatus(Session session, JsonData body)
        {
            bool done = _ModifyMemberStatus(session, body);
            session.Send(5009, OwnState.Obj("result", done ? 0 : 1));
        }

        private static bool _ModifyMemberStatus(Session session, JsonData body)
        {
            JsonData corps = _Led(session, (int)body["corpsID"]);
            if (corps == null || _Status(corps, session.Account.CharId) != CAPTAIN) return false;
            JsonData member = OwnState.Find(corps["members"], "charID", (int)body["charID"]);
            if (member == null || (int)member["status"] == CAPTAIN) return false;
            int cocaptains = 0;
            for (int i = 0; i < corps["members"].Count; ++i)
            {
                if ((int)corps["members"][i]["status"] == COCAPTAIN) ++cocaptains;
            }
            if ((int)body["type"] == 0 && cocaptains < (int)corps["maxCocaptainNum"]) member["status"] = COCAPTAIN;
            else if ((int)body["type"] == 1) member["status"] = MEMBER;
            else return false;
            JsonData info = _MemberInfo(session.Server.World, corps, member);
            _SendToMembers(session.Server, corps, s => s.Send(MSG_MEMBER_INFO, info));
            return true;
        }

        /// <summary>
        /// {corpsID, charID, serverID}: a leader puts out a member of lower rank; the leaders get the new member list,
        /// the member's 5020 tells it has no corps. Answered {result} (1: refused).
        /// </summary>
        private static void _OnKick(Session session, JsonData body)
        {
            JsonData corps = _Led(session, (int)body["corpsID"]);
            int charId = (int)body["charID"];
            JsonData member = corps == null ? null : OwnState.Find(corps["members"], "charID", charId);
            if (member == null || (int)member["status"] == CAPTAIN || (int)member["status"] == _Status(corps, session.Account.CharId))
            {
                session.Send(5010, OwnState.Obj("result", 1));
                return;
            }
            List<Session> kicked = OwnState.SessionsOf(session.Server, charId);
            OwnState.RemoveAll(corps, "members", m => (int)m["charID"] == charId);
            foreach (Session s in kicked) _SendMyCorps(s);
            _OnMemberList(session, body);
            session.Send(5010, OwnState.Obj("result", 0));
        }

        /// <summary>
        /// {server}: the corps by team score (of my server only when server is true), rank set by place.
        /// </summary>
        private static void _OnRankList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int serverId = OwnState.Int(session.Account.Player, "serverId");
            bool mine = (bool)body["server"];
            List<JsonData> ranked = _Ranked(session);
            JsonData list = World.NewArray();
            foreach (JsonData corps in ranked)
            {
                if (!mine || (int)corps["serverID"] == serverId) list.Add(_Info(session.Server.World, corps));
            }
            JsonData rsp = World.NewObject();
            rsp["list"] = list;
            session.Send(5011, rsp);
        }

        /// <summary>
        /// {corpsID}: that corps' info.
        /// </summary>
        private static void _OnBaseInfo(Session session, JsonData body)
        {
            JsonData corps = OwnState.Find(_All(session), "corpsID", (int)body["corpsID"]);
            if (corps != null) session.Send(5012, _Info(session.Server.World, corps));
        }

        /// <summary>
        /// {corpsID}: that corps' members, each with the player's card, and my char id.
        /// </summary>
        private static void _OnMemberList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData corps = OwnState.Find(_All(session), "corpsID", (int)body["corpsID"]);
            if (corps == null) return;
            JsonData members = World.NewArray();
            for (int i = 0; i < corps["members"].Count; ++i)
            {
                members.Add(_MemberInfo(session.Server.World, corps, corps["members"][i]));
            }
            JsonData rsp = World.NewObject();
            rsp["corpsID"] = corps["corpsID"];
            rsp["myCharID"] = session.Account.CharId;
            rsp["members"] = members;
            session.Send(5013, rsp);
        }

        /// <summary>
        /// {openID}: the corps a broadcaster of that id published for the league.
        /// </summary>
        private static void _OnBJLeagueList(Session session, JsonData body)
        {
            string openId = (string)body["openID"];
            _SendList(session, 5014, c => OwnState.Str(c, "BJOpenID") == openId);
        }

        /// <summary>
        /// {corpsID, charID, serverID, type (0 refuse, 1 accept)}: a leader answers an application; the accepted
        /// player joins (5021 to the members, 5020 to the player). Answered {result, type} (1: no such application).
        /// </summary>
        private static void _OnDealApply(Session session, JsonData body)
        {
            JsonData corps = _Led(session, (int)body["corpsID"]);
            int charId = (int)body["charID"];
            if (corps == null || OwnState.RemoveAll(corps, "applies", a => (int)a == charId) == 0)
            {
                session.Send(5015, OwnState.Obj("result", 1, "type", (int)body["type"]));
                return;
            }
            if ((int)body["type"] == 1 && corps["members"].Count < (int)corps["maxMemberNum"]
                && CorpsOf(session.Server.World, charId) == null)
            {
                _AddMember(session.Server, corps, charId, (int)body["serverID"]);
                foreach (Session s in OwnState.SessionsOf(session.Server, charId)) _SendMyCorps(s);
            }
            session.Send(5015, OwnState.Obj("result", 0, "type", (int)body["type"]));
        }

        /// <summary>
        /// {}: the corps that invited me (also sent when an invitation comes).
        /// </summary>
        private static void _OnInviteList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData invites = OwnState.List(OwnState.Own(session, "myCorps"), "invites");
            JsonData list = World.NewArray();
            for (int i = 0; i < invites.Count; ++i)
            {
                JsonData corps = OwnState.Find(_All(session), "corpsID", (int)invites[i]["corpsID"]);
                if (corps == null) continue;
                JsonData invite = World.NewObject();
                invite["corpsID"] = corps["corpsID"];
                invite["corpsServerID"] = corps["serverID"];
                invite["corpsIconID"] = corps["iconID"];
                invite["corpsName"] = corps["name"];
                invite["inviterName"] = invites[i]["inviterName"];
                list.Add(invite);
            }
            JsonData rsp = World.NewObject();
            rsp["list"] = list;
            session.Send(5017, rsp);
        }

        /// <summary>
        /// {corpsID, type (0 refuse, 1 accept)}: the invitation goes; accepted, I join that corps (told by 5020).
        /// </summary>
        private static void _OnDealInvite(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int corpsId = (int)body["corpsID"];
            if (OwnState.RemoveAll(OwnState.Own(session, "myCorps"), "invites", i => (int)i["corpsID"] == corpsId) == 0) return;
            JsonData corps = OwnState.Find(_All(session), "corpsID", corpsId);
            if ((int)body["type"] == 1 && corps != null && _MyCorps(session) == null && corps["members"].Count < (int)corps["maxMemberNum"])
            {
                _AddMember(session.Server, corps, session.Account.CharId, OwnState.Int(session.Account.Player, "serverId"));
                _SendMyCorps(session);
            }
        }

        /// <summary>
        /// {charID, serverID}: a leader invites a player with no corps: a stand-in player joins at once (5021); an
        /// account gets the invitation (5017).
        /// </summary>
        private static void _OnInviteJoin(Session session, JsonData body)
        {
            JsonData corps = _MyCorps(session);
            int charId = (int)body["charID"];
            World world = session.Server.World;
            if (corps == null || _Status(corps, session.Account.CharId) == MEMBER || HallPlayers.Card(world, charId) == null
                || CorpsOf(world, charId) != null || corps["members"].Count >= (int)corps["maxMemberNum"])
            {
                return;
            }
            Account other = world.FindChar(charId);
            if (other == null)
            {
                _AddMember(session.Server, corps, charId, (int)body["serverID"]);
                return;
            }
            if (!other.Player.ContainsKey("myCorps")) other.Player["myCorps"] = World.Copy(world.Section("myCorps"));
            JsonData invite = World.NewObject();
            invite["corpsID"] = corps["corpsID"];
            invite["inviterName"] = session.Account.Player["charName"];
            OwnState.List(other.Player["myCorps"], "invites").Add(invite);
            foreach (Session s in OwnState.SessionsOf(session.Server, charId)) _OnInviteList(s, null);
        }

        private static JsonData _All(Session session)
        {
            return OwnState.List(session.Server.World.Section("corps"), "list");
        }

        /// <summary>
        /// The corps the player is a member of, else null.
        /// </summary>
        public static JsonData CorpsOf(World world, int charId)
        {
            JsonData all = OwnState.List(world.Section("corps"), "list");
            for (int i = 0; i < all.Count; ++i)
            {
                if (OwnState.Find(all[i]["members"], "charID", charId) != null) return all[i];
            }
            return null;
        }

        private static JsonData _MyCorps(Session session)
        {
            return session.Account == null ? null : CorpsOf(session.Server.World, session.Account.CharId);
        }

        /// <summary>
        /// My corps when it has that id and I am one of its leaders, else null.
        /// </summary>
        private static JsonData _Led(Session session, int corpsId)
        {
            JsonData corps = _MyCorps(session);
            if (corps == null || (int)corps["corpsID"] != corpsId || _Status(corps, session.Account.CharId) == MEMBER) return null;
            return corps;
        }

        private static int _Status(JsonData corps, int charId)
        {
            JsonData member = OwnState.Find(corps["members"], "charID", charId);
            return member == null ? MEMBER : (int)member["status"];
        }

        private static JsonData _Member(int charId, int serverId, int status)
        {
            JsonData member = World.NewObject();
            member["charID"] = charId;
            member["serverID"] = serverId;
            member["status"] = status;
            member["tickets"] = World.NewArray();
            return member;
        }

        /// <summary>
        /// Adds the member and tells the members on line (5021); the leaders of the corps' league teams invite him.
        /// </summary>
        private static void _AddMember(Server server, JsonData corps, int charId, int serverId)
        {
            JsonData member = _Member(charId, serverId, MEMBER);
            corps["members"].Add(member);
            JsonData info = _MemberInfo(server.World, corps, member);
            _SendToMembers(server, corps, s => { if (s.Account.CharId != charId) s.Send(MSG_MEMBER_INFO, info); });
            foreach (Session joined in OwnState.SessionsOf(server, charId)) LeagueHandlers.Invite(joined);
        }

        private static List<JsonData> _Ranked(Session session)
        {
            List<JsonData> ranked = new List<JsonData>();
            JsonData all = _All(session);
            for (int i = 0; i < all.Count; ++i) ranked.Add(all[i]);
            ranked.Sort((a, b) => ((int)b["teamScore"]).CompareTo((int)a["teamScore"]));
            return ranked;
        }

        /// <summary>
        /// The corps' info as the lists and 5012 give it: the seed's fields, memberNum and the rank by team score.
        /// </summary>
        private static JsonData _Info(World world, JsonData corps)
        {
            JsonData info = World.NewObject();
            foreach (string key in new[] { "corpsID", "serverID", "name", "BJName", "desc", "iconID", "level", "teamScore", "minHonor",
                "maxMemberNum", "maxCocaptainNum", "ticketCount", "type" })
            {
                info[key] = corps[key];
            }
            info["publishLeagueEndTime"] = OwnState.Long(corps, "publishLeagueEndTime");
            info["memberNum"] = corps["members"].Count;
            int rank = 1;
            JsonData all = OwnState.List(world.Section("corps"), "list");
            for (int i = 0; i < all.Count; ++i)
            {
                if ((int)all[i]["teamScore"] > (int)corps["teamScore"]) ++rank;
            }
            info["rank"] = rank;
            return info;
        }

        /// <summary>
        /// A member's line: his card, state and status, and his league tickets (an account's own, as 7113 tells him).
        /// </summary>
        private static JsonData _MemberInfo(World world, JsonData corps, JsonData member)
        {
            JsonData card = HallPlayers.Card(world, (int)member["charID"]) ?? World.NewObject();
            JsonData info = World.NewObject();
            info["corpsID"] = corps["corpsID"];
            info["charID"] = member["charID"];
            info["serverID"] = member["serverID"];
            info["name"] = OwnState.Str(card, "name");
            info["icon"] = OwnState.Int(card, "icon");
            info["headFrameID"] = OwnState.Int(card, "headFrame");
            info["honor"] = OwnState.Int(card, "honor");
            info["country"] = OwnState.Int(card, "country");
            info["state"] = OwnState.Int(card, "status");
            info["status"] = member["status"];
            Account account = world.FindChar((int)member["charID"]);
            info["tickets"] = account == null ? OwnState.List(member, "tickets") : OwnState.List(OwnState.Own(world, account, "leagueTickets"), "list");
            return info;
        }

        /// <summary>
        /// 5020: my corps (its info, my status in it) or none, my uploaded icon and when I may join again.
        /// </summary>
        private static void _SendMyCorps(Session session)
        {
            JsonData mine = OwnState.Own(session, "myCorps");
            JsonData corps = _MyCorps(session);
            JsonData notice = corps == null ? World.NewObject() : _Info(session.Server.World, corps);
            notice["corpsID"] = corps == null ? 0 : (int)corps["corpsID"];
            notice["iconID"] = corps == null ? OwnState.Int(mine, "iconID") : (int)corps["iconID"];
            notice["status"] = corps == null ? MEMBER : _Status(corps, session.Account.CharId);
            notice["canJoinTime"] = OwnState.Long(mine, "canJoinTime");
            session.Send(MSG_MY_CORPS, notice);
        }

        private static void _SendApplies(Session session, JsonData corps)
        {
            JsonData list = World.NewArray();
            JsonData applies = OwnState.List(corps, "applies");
            for (int i = 0; i < applies.Count; ++i)
            {
                JsonData card = HallPlayers.Card(session.Server.World, (int)applies[i]);
                if (card == null) continue;
                JsonData apply = World.NewObject();
                apply["charID"] = card["charID"];
                apply["serverID"] = OwnState.Int(card, "serverID");
                apply["name"] = OwnState.Str(card, "name");
                apply["icon"] = OwnState.Int(card, "icon");
                apply["headFrameID"] = OwnState.Int(card, "headFrame");
                apply["honor"] = OwnState.Int(card, "honor");
                apply["country"] = OwnState.Int(card, "country");
                list.Add(apply);
            }
            JsonData notice = World.NewObject();
            notice["list"] = list;
            session.Send(5016, notice);
        }

        private static void _SendList(Session session, int msgId, Predicate<JsonData> pick)
        {
            JsonData list = World.NewArray();
            foreach (JsonData corps in _Ranked(session))
            {
                if (pick(corps)) list.Add(_Info(session.Server.World, corps));
            }
            JsonData rsp = World.NewObject();
            rsp["list"] = list;
            session.Send(msgId, rsp);
        }

        private static List<Session> _MemberSessions(Server server, JsonData corps)
        {
            return server.Sessions(ServerKind.Game).FindAll(s => s.Account != null
                && OwnState.Find(corps["members"], "charID", s.Account.CharId) != null);
        }

        private static void _SendToMembers(Server server, JsonData corps, Action<Session> send)
        {
            foreach (Session s in _MemberSessions(server, corps)) send(s);
        }
    }
}
