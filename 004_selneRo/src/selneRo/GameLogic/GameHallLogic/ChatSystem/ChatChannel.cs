namespace selneRo.GameLogic.GameHallLogic.ChatSystem
{
    /// <summary>Chat channels; the panels spell them differently and the spellings share a value.</summary>
    public enum ChatChannel
    {
        Corps = 1, CorpsChar = 1,
        CC_ONETOONE = 2, FRIEND_PRIVATE = 2, Friend = 2, CHAT_CHANNEL_SINGLE = 2,
    }
}
