using System.Collections.Generic;

namespace selneRo.GameLogic.GameHallLogic.ChatSystem
{
    /// <summary>The messages of one channel and target (a friend, or my corps).</summary>
    public class ChatRoom
    {
        public const int MAX_MESSAGES = 100;

        public ChatChannel channel;
        public int targetId;
        public int unreadCount;
        public List<ChatMessage> messageList = new List<ChatMessage>();

        /// <summary>Adds a message; the oldest go past MAX_MESSAGES.</summary>
        public void AddMessage(ChatMessage msg)
        {
            messageList.Add(msg);
            if (messageList.Count > MAX_MESSAGES)
                messageList.RemoveRange(0, messageList.Count - MAX_MESSAGES);
        }
    }
}
