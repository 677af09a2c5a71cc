namespace selneRo.GameLogic.UILogic
{
    /// <summary>A quick battle phrase a player sent: who and which phrase.</summary>
    public class ChatMessageParam
    {
        public int charID;
        public int messageID;
    }
}
