namespace selneRo.DataManager.Treasure
{
    /// <summary>Dig prices for a money type: one dig, and the many-digs bundle.</summary>
    public class TreasureData
    {
        public int CostType;
        public int UnitPrice;
        public int WholesalePrice;
    }
}
