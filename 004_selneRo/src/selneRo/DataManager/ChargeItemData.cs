namespace selneRo.DataManager
{
    /// <summary>A charge (top-up, card) item from the charge table.</summary>
    public class ChargeItemData
    {
        public int ID;
        public ChargeType chargeType;
        public ChargePriceType PriceType;
        /// <summary>Real money price, in cents.</summary>
        public int RmbPrice;
        public int DiamondPrice;
        public int GoldPrice;
        /// <summary>Diamonds the item gives.</summary>
        public int Credit;
        public string Icon = string.Empty;
        public string ShortDesc = string.Empty;
        public string Name = string.Empty;
        public string Description = string.Empty;
        /// <summary>The channel's product id for a real-money purchase.</summary>
        public string ProductID = string.Empty;
    }
}
