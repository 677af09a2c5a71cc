namespace selneRo.GameLogic.Others.CloudSystem
{
    /// <summary>The latest sold count and winner of a cloud item.</summary>
    public class CloudDetailInfo
    {
        public int keyId;
        public int hasBuyTimes;
        public int winnerId;
    }
}
