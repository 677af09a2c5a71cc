using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.DataManager.Item
{
    /// <summary>
    /// An item of the battle shop: prices, frame and description. The shop tabs are
    /// ShopItemClass; the panels spell the same tabs differently and the spellings share a value.
    /// </summary>
    public class ShopItemData
    {
        public enum ShopItemClass
        {
            None = 0, CLASS_DEFAULT = 0,
            EQUIPMENT = 1, Equipment = 1,
            GEM = 2,
            MATERIAL = 3,
            CONSUMABLE = 4,
            QUEST = 5,
            ProduceConsumable = 6,
            BELONG_RECOMMANDITEM = 100, Recommend = 100,
            BELONG_ATTACKITEM = 200, Weapon = 200,
            BELONG_DEFENSEITEM = 300, Armor = 300, Phydef = 300,
            BELONG_MAGICITEM = 400, Magdef = 400, Jewelry = 400,
            BELONG_WALKITEM = 500, Other = 500,
            BELONG_CONSUMABLEITEM = 600, Consumable = 600,
        }

        public int ID;
        public string Description = string.Empty;
        public string FrameIcon = string.Empty;
        public ShopItemClass ItemClass;
        public int BuyGoldPrice;
        public int BuyDiamondPrice;
        public int SellGoldPrice;

        /// <summary>The item's prop record.</summary>
        public AbstractProp GetItemProp()
        {
            return cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(ID);
        }
    }
}
