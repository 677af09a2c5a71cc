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
        /// <summary>Diamonds the price buys without a bonus (the table's NormalCredit, else Credit).</summary>
        public int NormalCredit;
        /// <summary>The row shows its "recommended" mark.</summary>
        public bool Recommendation;
        /// <summary>Name of the effect child the row shows; empty for none.</summary>
        public string EffectName = string.Empty;
        public string Icon = string.Empty;
        public string ShortDesc = string.Empty;
        public string Name = string.Empty;
        public string Description = string.Empty;
        /// <summary>The channel's product id for a real-money purchase.</summary>
        public string ProductID = string.Empty;
    }
}
