using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using cybeZo;

namespace selneRo.DataManager.UI
{
    /// <summary>
    /// One entry of a menu (configs/UIMenu RECORD ID, name, menuType, itemType, position): the menu it
    /// belongs to, the page it opens and its place.
    /// </summary>
    public class UIMenuData
    {
        public enum MenuType
        {
            HallMenu = 0,
            StoreMenu = 1,
        }

        /// <summary>
        /// The pages a store menu entry opens.
        /// </summary>
        public enum StoreItemType
        {
            None = 0,
            Recommend = 1,
            Hero = 2,
            Weapon = 3,
            Gem = 4,
            Decoration = 5,
            Package = 6,
            LuckyPackage = 7,
            Cloud = 8,
            BuyItem = 9,
            CharPanel = 10,
            ChestPanel = 11,
            EQUIP = 12,
            Fuwen = 13,
            GemStore = 14,
            Gift = 15,
            HeadFrame = 16,
            ItemModeTask = 17,
            Jewel = 18,
            JinBi = 19,
            JunXian_Stroe = 20,
            LimitedItem = 21,
            MONEY_GOLD = 22,
            Main_Gem = 23,
            Normal_Hero = 24,
            STORE_TYPE_GEM_COUMSUMALBE = 25,
            ST_ITEM_LIST = 26,
            ShapeFrame = 27,
            ShopPanel = 28,
            Store = 29,
            StoreJadeItem = 30,
            VIP = 31,
            WeaponPanel = 32,
            WeaponPharmacy = 33,
            WeaponUpgradePanel = 34,
            HERO = Hero,
        }

        public int ID;
        public string name = string.Empty;
        public int menuType;
        public int itemType;
        public int position;
    }
}
