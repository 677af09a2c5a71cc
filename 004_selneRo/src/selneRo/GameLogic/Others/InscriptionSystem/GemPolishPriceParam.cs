using System;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>A polish price row with the time its discount runs.</summary>
    public class GemPolishPriceParam
    {
        public int gemLevel;
        public int coinPrice;
        public int diamondPrice;
        public int[] coinDiscount = new int[0];
        public int[] diamondDiscount = new int[0];
        public DateTime discountBeginTime;
        public DateTime discountEndTime;
    }
}
