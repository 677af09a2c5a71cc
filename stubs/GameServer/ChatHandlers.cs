// Stand-in for the game's servers, which are not in the repo: the game server's chat.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Chat (7601 → 7602 notice): a line to a friend goes to the friend's connections and back to the sender's; a corps
    /// line, its target the corps' id, to the connections of every member of the sender's corps (the "corps" section's
    /// list, members by charID), or back to the sender alone when he is in none. A member account off line keeps the
    /// corps lines (its own "corpsChatOffline" list) until its corps page asks for them (6308).
    /// </summary>
    public class ChatHandlers : IHandlers
    {
        private const int CHANNEL_CORPS = 1;
        private const int MSG_CHAT_NOTIFY = 7602;
        private const int MSG_OFFLINE_CORPS_MSG = 6308;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7601, _OnChat);
            server.Handlers.On(ServerKind.Game, MSG_OFFLINE_CORPS_MSG, _OnOfflineCorpsMsg);
        }

        /// <summary>
        /// {channel, targetID, targetServerID, content}: the line, with the sender's card and the time, to its readers.
        /// </summary>
        private static void _OnChat(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData player = session.Account.Player;
            int channel = OwnState.Int(body, "channel");
            JsonData line = OwnState.Obj("channel", channel, "sourceID", session.Account.CharId,
                "sourceServerID", OwnState.Int(player, "serverId"), "sourceName", OwnState.Str(player, "charName"),
                "sourceIcon", OwnState.Int(player, "charHead"), "sourceHeadFrame", OwnState.Int(player, "headFrame"),
                "sourceCountry", OwnState.Int(player, "charCountry"), "time", OwnState.Now(),
                "content", OwnState.Str(body, "content"), "system", false, "targetID", OwnState.Int(body, "targetID"));

            List<int> readers = new List<int>();
            if (channel == CHANNEL_CORPS)
            {
                JsonData corps = _CorpsOf(session.Server.World, session.Account.CharId);
                if (corps != null)
                {
                    line["targetID"] = OwnState.Int(corps, "corpsID");
                    foreach (JsonData member in OwnState.List(corps, "members")) readers.Add(OwnState.Int(member, "charID"));
                }
            }
            else
            {
                readers.Add(OwnState.Int(body, "targetID"));
            }
            if (!readers.Contains(session.Account.CharId))
            {
                readers.Add(session.Account.CharId);
            }
            foreach (int reader in readers)
            {
                List<Session> on = OwnState.SessionsOf(session.Server, reader);
                foreach (Session other in on) other.Send(MSG_CHAT_NOTIFY, line);
                Account away = on.Count == 0 && channel == CHANNEL_CORPS ? session.Server.World.FindChar(reader) : null;
                if (away != null) OwnState.List(away.Player, "corpsChatOffline").Add(line);
            }
        }

        /// <summary>
        /// {}: the corps lines that came while I was off line, given once.
        /// </summary>
        private static void _OnOfflineCorpsMsg(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData rsp = World.NewObject();
            rsp["list"] = OwnState.List(session.Account.Player, "corpsChatOffline");
            session.Account.Player["corpsChatOffline"] = World.NewArray();
            session.Send(MSG_OFFLINE_CORPS_MSG, rsp);
        }

        private static JsonData _CorpsOf(World world, int charId)
        {
            JsonData section = world.Section("corps");
            if (section == null)
            {
                return null;
            }
            foreach (JsonData corps in OwnState.List(section, "list"))
            {
                if (OwnState.Find(OwnState.List(corps, "members"), "charID", charId) != null) return corps;
            }
            return null;
        }
    }
}
