namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>A gem recommended for a hero: buy it, or upgrade one I own.</summary>
    public class GemRecommendItemInfo
    {
        public enum RecommendType
        {
            buy = 0,
            upgrade = 1,
        }

        public int itemID;
        public RecommendType recommendType;
        public int ownCount;
        /// <summary>The owned gem to upgrade toward itemID (upgrade only).</summary>
        public int upgradeItemInstanceID;
    }
}
