namespace selneRo.DataManager.Others
{
    /// <summary>One item of a gift (activation code award).</summary>
    public class GiftParam
    {
        public int ItemID;
        public int ItemCount;
        public bool HasTimeLimit;
        public string TimeLimit = string.Empty;
    }
}
