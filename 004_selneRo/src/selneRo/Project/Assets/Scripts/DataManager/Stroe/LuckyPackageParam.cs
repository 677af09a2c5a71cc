namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>
    /// What a lucky package draw gave: the item gained, and the earlier item it replaced
    /// (itemIDAgo, 0 when the draw did not hit something already owned).
    /// </summary>
    public class LuckyPackageParam
    {
        public int itemIDAgo;
        public ItemSuitParam gainItem = new ItemSuitParam();
    }
}
