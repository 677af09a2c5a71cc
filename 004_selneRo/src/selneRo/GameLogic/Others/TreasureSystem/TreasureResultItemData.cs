namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>One thing a dig gave.</summary>
    public class TreasureResultItemData
    {
        public int ItemID;
        public int ItemCount;
        public int Quality;
        /// <summary>Time limit in seconds, 0 for good.</summary>
        public int Duration;
        /// <summary>A hero I had, turned into something else.</summary>
        public bool IsHeroExchange;
    }
}
