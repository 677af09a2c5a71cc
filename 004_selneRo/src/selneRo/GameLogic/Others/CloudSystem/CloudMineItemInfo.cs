namespace selneRo.GameLogic.Others.CloudSystem
{
    /// <summary>Shares I bought of a cloud item (buyStatus 0 waiting, 1 won, 2 not won).</summary>
    public class CloudMineItemInfo
    {
        public int showKey;
        public int itemId;
        public int buyNum;
        public int buyStatus;
    }
}
