namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>One item of a package (store suit): what, how many, for how long and its refund.</summary>
    public class ItemSuitParam
    {
        public int itemID;
        public int itemCount;
        /// <summary>Time limit in seconds, 0 for none.</summary>
        public int limitedTime;
        /// <summary>What is given back when the item is already owned.</summary>
        public int returnPrice;
    }
}
