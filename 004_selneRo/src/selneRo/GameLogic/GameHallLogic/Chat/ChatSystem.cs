using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;

namespace selneRo.GameLogic.GameHallLogic.Chat
{
    /// <summary>
    /// Friend and corps chat: a room for each channel and target, the target the chat panel shows
    /// (its messages count as read), unread counts, and sending.
    /// </summary>
    public class ChatSystem : TSingleton<ChatSystem>, IDisposable
    {
        /// <summary>
        /// Message ids for HallRequest: MSG_CHAT is sent, MSG_CHAT_NOTIFY is listened for.
        /// </summary>
        public const int MSG_CHAT = 7601;
        public const int MSG_CHAT_NOTIFY = 7602;

        public TSimpleNotifier<int> targetID = new TSimpleNotifier<int>();
        public event Action<ChatChannel, int> onChatChanged;

        private ChatChannel m_curChannel;
        /// <summary>
        /// Rooms by _Key(channel, target); a room, once created, stays until Dispose.
        /// </summary>
        private Dictionary<long, ChatRoom> m_rooms = new Dictionary<long, ChatRoom>();
        /// <summary>
        /// One total per channel, recomputed as the sum of that channel's room unread counts by
        /// _RefreshUnread.
        /// </summary>
        private Dictionary<ChatChannel, TSimpleNotifier<int>> m_unread = new Dictionary<ChatChannel, TSimpleNotifier<int>>();

        public ChatSystem()
        {
            HallRequest.Listen(MSG_CHAT_NOTIFY, OnChatNotify);
            HallRequest.Listen(Others.CharactorInfoSystem.CharInfoSystem.MSG_OFFLINE_CORPS_MSG, OnOfflineCorpsMsg);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_CHAT_NOTIFY, OnChatNotify);
            HallRequest.Unlisten(Others.CharactorInfoSystem.CharInfoSystem.MSG_OFFLINE_CORPS_MSG, OnOfflineCorpsMsg);
            m_rooms.Clear();
        }

        public ChatRoom GetChatRoom(ChatChannel channel, int targetId)
        {
            ChatRoom room;
            return m_rooms.TryGetValue(_Key(channel, targetId), out room) ? room : null;
        }

        /// <summary>
        /// Returns the existing room when there is one, so all callers share one ChatRoom and its
        /// unreadCount.
        /// </summary>
        public ChatRoom CreateChatRoom(ChatChannel channel, int targetId)
        {
            ChatRoom room = GetChatRoom(channel, targetId);
            if (room == null)
            {
                room = new ChatRoom();
                room.channel = channel;
                room.targetId = targetId;
                m_rooms[_Key(channel, targetId)] = room;
            }
            return room;
        }

        /// <summary>Unread messages of a channel, all targets together.</summary>
        public TSimpleNotifier<int> GetTotalUnreadMsgCount(ChatChannel channel)
        {
            // Created lazily so a panel can bind to a channel's total before any message arrives;
            // _RefreshUnread later writes into this same instance.
            TSimpleNotifier<int> notifier;
            if (!m_unread.TryGetValue(channel, out notifier))
            {
                notifier = new TSimpleNotifier<int>();
                m_unread[channel] = notifier;
            }
            return notifier;
        }

        /// <summary>The room the chat panel shows; its messages are read from now on.</summary>
        public void SetCurrentTarget(ChatChannel channel, int targetId)
        {
            // The channel is stored and unread counts zeroed before targetID changes, so anything
            // reacting to targetID sees the new channel and zero unread.
            m_curChannel = channel;
            ChatRoom room = CreateChatRoom(channel, targetId);
            room.unreadCount = 0;
            _SetFriendUnread(channel, targetId, 0);
            _RefreshUnread(channel);
            targetID.Value = targetId;
        }

        /// <summary>Sends a line; it shows when the server passes it back.</summary>
        public void RequestChat(ChatChannel channel, int targetId, int targetServerId, string content)
        {
            JsonData body = HallRequest.NewBody();
            body["channel"] = (int)channel;
            body["targetID"] = targetId;
            body["targetServerID"] = targetServerId;
            body["content"] = content ?? string.Empty;
            HallRequest.Send(MSG_CHAT, body);
        }

        /// <summary>The corps lines that came while I was off line (my corps page asks for them).</summary>
        public void OnOfflineCorpsMsg(JsonData data)
        {
            // Each entry goes through OnChatNotify, so it is counted unread and raises
            // onChatChanged like a live message.
            foreach (JsonData line in HallRequest.GetList(data, "list"))
                OnChatNotify(line);
        }

        /// <summary>
        /// A message came. A private message goes to the room of the other player (its sender,
        /// or its receiver when I sent it); a corps message to my corps' room (its target is the corps).
        /// </summary>
        public void OnChatNotify(JsonData data)
        {
            ChatChannel channel = (ChatChannel)HallRequest.GetInt(data, "channel");
            ChatMessage msg = new ChatMessage();
            msg.sourcePlayerId = HallRequest.GetInt(data, "sourceID");
            msg.sourceServerId = HallRequest.GetInt(data, "sourceServerID");
            msg.sourceName = HallRequest.GetString(data, "sourceName");
            msg.sourceIcon = HallRequest.GetInt(data, "sourceIcon");
            msg.sourceHeadFrame = HallRequest.GetInt(data, "sourceHeadFrame");
            msg.sourceCountry = HallRequest.GetInt(data, "sourceCountry");
            msg.time = HallRequest.GetLong(data, "time");
            msg.content = HallRequest.GetString(data, "content");
            msg.isSystem = HallRequest.GetBool(data, "system");

            int targetId = HallRequest.GetInt(data, "targetID");
            if (channel == ChatChannel.CC_ONETOONE && msg.sourcePlayerId != TSingleton<UserData>.GetInstance().charId)
                targetId = msg.sourcePlayerId;

            ChatRoom room = CreateChatRoom(channel, targetId);
            room.AddMessage(msg);
            // Example: the panel shows private target 7 and friend 42 writes; reading is false, so
            // room 42 goes from 0 to 1 unread, friend 42 shows 1 and the private total is
            // recomputed. My own lines never add unread.
            bool reading = m_curChannel == channel && targetID.Value == targetId;
            if (!reading && msg.sourcePlayerId != TSingleton<UserData>.GetInstance().charId)
            {
                room.unreadCount++;
                _SetFriendUnread(channel, targetId, room.unreadCount);
                _RefreshUnread(channel);
            }
            if (onChatChanged != null)
                onChatChanged(channel, targetId);
        }

        private void _RefreshUnread(ChatChannel channel)
        {
            // Walks all rooms on each change, so the total matches the rooms even after
            // SetCurrentTarget zeroes one.
            int total = 0;
            foreach (ChatRoom room in m_rooms.Values)
            {
                if (room.channel == channel)
                    total += room.unreadCount;
            }
            GetTotalUnreadMsgCount(channel).Value = total;
        }

        private static void _SetFriendUnread(ChatChannel channel, int targetId, int count)
        {
            // Only private chat has a per-friend count; a target not in the friend list is
            // skipped.
            if (channel != ChatChannel.CC_ONETOONE)
                return;
            FriendData friend = Project.Assets.Scripts.GameLogic.FriendSystem.FriendSystem.Instance.GetFriendData(targetId);
            if (friend != null)
                friend.ChatInfoMgr.CurrentUnreadMsgCount.Value = count;
        }

        private static long _Key(ChatChannel channel, int targetId)
        {
            // The channel fills the upper 32 bits and the target the lower 32; the uint cast keeps
            // a negative id from sign-extending over the channel bits. Example: channel value 1
            // and target 5 give 0x0000000100000005.
            return ((long)channel << 32) | (uint)targetId;
        }
    }
}
