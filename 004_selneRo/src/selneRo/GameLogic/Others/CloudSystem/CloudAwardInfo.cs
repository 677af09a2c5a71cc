namespace selneRo.GameLogic.Others.CloudSystem
{
    /// <summary>A past winner of a cloud item.</summary>
    public class CloudAwardInfo
    {
        public int period;
        public string name = string.Empty;
        public int buyNum;
    }
}
