namespace selneRo.DataManager.Amulet
{
    /// <summary>A charm at one level (one item id): its texts, icon, level-up and melt values.</summary>
    public class AmuletLevelData
    {
        /// <summary>The charm kind (AmuletData.ID).</summary>
        public int ID;
        public int ItemID;
        public int Level;
        public string Name = string.Empty;
        public string Icon = string.Empty;
        public string Description = string.Empty;
        public string AttributeDescription = string.Empty;
        public int LevelUpCost;
        public int LevelUpCostExp;
        public int RecycleCost;
        public int RecycleExp;
    }
}
