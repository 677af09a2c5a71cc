namespace selneRo.GameLogic.Others.UserSuggestSystem
{
    /// <summary>An option the player may tick when sending feedback.</summary>
    public class SuggestData
    {
        public uint ID;
        public SuggestType Type;
        public string Content = string.Empty;
    }
}
