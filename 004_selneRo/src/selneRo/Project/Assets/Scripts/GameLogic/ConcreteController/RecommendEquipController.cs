using selneRo.GameLogic.Store.BattleShop;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteController
{
    /// <summary>
    /// The battle's item recommendation.
    /// </summary>
    public class RecommendEquipController
    {
        /// <summary>
        /// What the Recommend_Diamond_Item event carries: the recommended item (0 or less: none)
        /// and its price.
        /// </summary>
        public struct DiamondRcmdArg
        {
            public int RcmdItemID;
            public ItemPriceArg PriceArg;
        }
    }
}
