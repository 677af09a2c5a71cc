namespace selneRo.GameLogic.Store.BattleShop
{
    /// <summary>What a battle shop item costs in gold, diamonds and god power (below 0: not sold for it).</summary>
    public struct ItemPriceArg
    {
        public int GoldPrice;
        public int DiamondPrice;
        public int GodPowerPrice;
    }
}
