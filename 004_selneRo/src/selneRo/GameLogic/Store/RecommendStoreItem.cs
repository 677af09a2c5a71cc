namespace selneRo.GameLogic.Store
{
    /// <summary>An item the store recommends, with its order.</summary>
    public class RecommendStoreItem : BaseStoreItem
    {
        public int itemID;
        public int sort;
    }
}
