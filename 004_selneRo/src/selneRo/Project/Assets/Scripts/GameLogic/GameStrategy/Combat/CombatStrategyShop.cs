using LitJson;
using cybeZo;
using selneRo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat
{
    /// <summary>
    /// The battle shop and bag side of CombatStrategy: item use checks, buying and selling, and
    /// the server's bag notices.
    /// </summary>
    public partial class CombatStrategy
    {
        public partial class CombatEventProcesser
        {
            public PropUseSkillHelper.UseSkillCheck CanUseItemSkill(DynamicCharactor hero, int bagType, int slot)
            {
                return PropUseSkillHelper.CanUseEquipSKill(hero, bagType, slot);
            }

            /// <summary>
            /// Whether the hero may buy the item now (see BattleShopManager.CheckBuy).
            /// </summary>
            public bool CheckBuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                return TSingleton<BattleShopManager>.GetInstance().CheckBuy(hero, itemID) == BattleShopManager.BuyResult.OK;
            }

            public bool RequestBuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                if (!CheckBuyBattleShopItem(hero, itemID))
                    return false;
                JsonData body = Body(hero);
                body["item"] = itemID;
                return Send(CombatMsg.BuyShopItem, body);
            }

            public bool RequestSellBattleShopItem(DynamicCharactor hero, int slot)
            {
                if (!CharactorHelper.IsValid(hero))
                    return false;
                JsonData body = Body(hero);
                body["slot"] = slot;
                return Send(CombatMsg.SellShopItem, body);
            }
        }

        partial void _OnBagSlot(int instanceID, int bagType, int slot, int propID, int count)
        {
            TSingleton<BattlePlayerBagManager>.GetInstance().OnBagSlotChanged(instanceID, (BattleBagType)bagType, slot, propID, count);
        }
    }
}
