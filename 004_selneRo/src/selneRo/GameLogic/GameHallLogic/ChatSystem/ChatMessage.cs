namespace selneRo.GameLogic.GameHallLogic.ChatSystem
{
    /// <summary>One chat message.</summary>
    public class ChatMessage
    {
        public int sourcePlayerId;
        public int sourceServerId;
        public string sourceName = string.Empty;
        public int sourceIcon;
        public int sourceHeadFrame;
        public int sourceCountry;
        /// <summary>Seconds since 1970.</summary>
        public long time;
        public string content = string.Empty;
        /// <summary>A system notice rather than a player's line.</summary>
        public bool isSystem;
    }
}
