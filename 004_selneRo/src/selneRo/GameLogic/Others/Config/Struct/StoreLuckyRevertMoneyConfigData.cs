using System.Collections.Generic;

namespace selneRo.GameLogic.Others.Config.Struct
{
    /// <summary>
    /// What a lucky package bought with diamonds gives back, by its price (server config 10).
    /// </summary>
    public class StoreLuckyRevertMoneyConfigData
    {
        /// <summary>One price and what buying at that price gives back.</summary>
        public class LuckyRevertParam
        {
            public int price;
            public int revertItemCount;
        }

        public List<LuckyRevertParam> revertList = new List<LuckyRevertParam>();
    }
}
