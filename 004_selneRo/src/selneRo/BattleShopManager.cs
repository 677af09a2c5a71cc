using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.GameLogic.Store.BattleShop;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo
{
    /// <summary>
    /// The battle shop's rules: what an item costs and whether a hero may buy it now. An item
    /// must be in this map's shop and not barred, a super item must be within its limit, the
    /// hero must hold its gold and have a free equipment slot.
    /// </summary>
    public class BattleShopManager : TSingleton<BattleShopManager>, System.IDisposable
    {
        public enum BuyResult
        {
            OK = 0,
            NoHero,
            NotInShop,
            CanNotBuy,
            SuperItemLimit,
            NoMoney,
            BagFull,
        }

        public bool NeedCheckSellDiamondItem = true;

        public static BattleShopManager Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>The item in this battle's shop, or null.</summary>
        public static ShopItemData FindItem(int itemID)
        {
            // The shop the combat server gave this battle, else the shop table (an offline battle has no server).
            List<ShopItemData> list = TSingleton<BattleShopItemDataMgr>.GetInstance().GetList(true);
            return list == null ? null : list.Find(data => data.ID == itemID);
        }

        /// <summary>
        /// Items bought with diamonds are the super items.
        /// </summary>
        public bool IsDiamondItem(int itemID)
        {
            ShopItemData data = FindItem(itemID);
            return data != null && data.BuyDiamondPrice > 0;
        }

        /// <summary>
        /// The item's prices in this map's shop; a currency it isn't sold for reads -1.
        /// </summary>
        public ItemPriceArg GetItemSellPrice(int itemID, int heroInstanceID, List<int> ignoreSlots = null)
        {
            ItemPriceArg arg = new ItemPriceArg();
            arg.GoldPrice = -1;
            arg.DiamondPrice = -1;
            arg.GodPowerPrice = -1;
            ShopItemData data = FindItem(itemID);
            if (data == null)
                return arg;
            arg.GoldPrice = data.BuyGoldPrice;
            arg.DiamondPrice = data.BuyDiamondPrice > 0 ? data.BuyDiamondPrice : -1;
            return arg;
        }

        public BuyResult CheckBuy(DynamicCharactor hero, int itemID)
        {
            if (hero == null)
                return BuyResult.NoHero;
            ShopItemData data = FindItem(itemID);
            if (data == null)
                return BuyResult.NotInShop;
            BattleShopCanNotBuyItemMgr barred = TSingleton<BattleShopCanNotBuyItemMgr>.GetInstance();
            if (barred.IsCanNotBuyItem(itemID) || barred.IsServerNotifyCanNotBuyItem(itemID))
                return BuyResult.CanNotBuy;
            if (data.BuyDiamondPrice > 0 && !barred.CanBuySuperItem())
                return BuyResult.SuperItemLimit;
            int money = 0;
            hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out money);
            if (data.BuyGoldPrice > 0 && money < data.BuyGoldPrice)
                return BuyResult.NoMoney;
            selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
            for (int i = 0; i < bag.Count(); ++i)
            {
                if (bag.getSlot(i).PropItem == null || bag.getSlot(i).ItemCount <= 0)
                    return BuyResult.OK;
            }
            return BuyResult.BagFull;
        }

        public void Dispose()
        {
            NeedCheckSellDiamondItem = true;
        }
    }
}
