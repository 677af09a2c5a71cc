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

        public TreasureResultItemData()
        {
        }

        /// <summary>heroExchange: 1 when a hero I had was turned into something else.</summary>
        public TreasureResultItemData(int itemId, int itemCount, int duration, byte heroExchange, int quality)
        {
            ItemID = itemId;
            ItemCount = itemCount;
            Duration = duration;
            IsHeroExchange = heroExchange != 0;
            Quality = quality;
        }
    }
}
