using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// The result of opening a lucky package: the item gained and, when the item was already
    /// owned and turned into something else, the id of the item first drawn (0 when none).
    /// </summary>
    public class LuckyPackageParam
    {
        public ItemSuitParam gainItem = new ItemSuitParam();
        public int itemIDAgo;
    }
}
