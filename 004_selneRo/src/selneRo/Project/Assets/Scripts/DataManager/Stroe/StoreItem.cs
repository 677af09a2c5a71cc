/*
 * Plain data for one store entry, filled from the table by GameStoreDataManager, plus the price
 * helpers the screens call. Each GetDiscountPrice_n sends the matching Price_n through one shared
 * rule. The Discount multiplier applies only inside the BeginTime–EndTime window by server time;
 * outside it the listed price comes back unchanged.
 */
using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.Assets.Scripts.DataManager.Stroe
{
    /// <summary>
    /// One record of the store table: what is sold (Beloning/ItemID), how (SellsType/OnSell),
    /// up to three prices with their money types, a discount multiplier and the sell time window.
    /// The callers spell several enum members differently; the spellings share one value.
    /// </summary>
    public class StoreItem
    {
        /// <summary>
        /// Since names share values, comparing by value works whatever spelling a caller uses.
        /// ToString on such a value may return any of its names, though, so names are no key to
        /// store or compare.
        /// </summary>
        public enum BelongingType
        {
            None = 0,
            Hero = 1, HERO = 1, ROLE = 1, CHARACTOR = 1, ST_HERO = 1, eHero = 1, BT_HERO = 1, STORE_BELONING_ROLE = 1,
            Weapon = 2, WEAPON = 2, STORE_BELONING_WEAPON = 2, eWeapon = 2, WeaponMode = 2,
            Gem = 3, Fuwen = 3, ITEM_INSCRIPTION = 3,
            GEM_HOLE = 4,
            HeroSkin = 5, HEROSKIN = 5, SKIN = 5, Skin = 5, ACTOR = 5, ST_HERO_SKIN = 5, HERO_SKIN = 5, eHeroSkin = 5, SkinUnlock = 5, TYPE_5 = 5,
            Decoration = 6, HeadFrame = 6, Frame = 6, SHAPE_FRAME = 6,
            SPDT_PROP = 7,
            SPDT_COIN = 8, EBelongingType_Coin = 8,
            SPDT_ADD_MONEY_DIAMOND = 9, EBelongingType_Cash = 9,
            SPDT_ADD_MONEY_SCORE = 10,
            SPDT_PACKAGE = 11,
            WeaponSkin = 12, WEAPONSKIN = 12, ST_WEAPON_SKIN = 12, TYPE_12 = 12,
            CardPackage = 14,
            SuitPackage = 15, SuitList = 15,
            SpecialPackage = 18, TYPE_LUCKYPACKAGE = 18, LuckyPackage = 18,
            ONCEBAG = 19,
            SPECIALEVENTS = 20,
            PackageFestival = 21, HeroPackage = 21,
            PackageTimeSkin = 22, EquipPackage = 22,
            Soul = 23,
            Mounts = 24, Mount = 24,
            GodSculpture = 25,
            Fashion = 26,
            Kings = 27,
            Gift = 28, EBelongingType_Gift = 28,
            Theme = 29,
            Faction = 30,
            Ticket = 31, BattleProp = 31,
            Equip = 32,
            RecruitTaleStore = 33,
            OTHER = 34,
        }

        public enum SellType
        {
            Normal = 0,
            DISCOUNT = 1, Discount = 1, SellDiscount = 1, LimitDiscount = 1,
            NEW = 2, New = 2, SellNew = 2, NEWSELL = 2,
            TIME_LIMIT = 3, TimeLimit = 3, TimeLimited = 3, SellTimeLimit = 3, LimitSellTime = 3, TIME_LIMIT_SELL = 3,
            PRESELL = 4, Presell = 4, SellPresell = 4, HeroPreSell = 4, PresellByMoney = 4,
            PRESELLTIMELIMIT = 5, SellPresellAndStore = 5, HeroPreSellDouble = 5,
            SellPresellOnStore = 6,
            RandomDiscount = 7,
            RECOMMEND_DISCOUNT = 8,
            LIMITED = 9, Limite = 9, LIMITSNUM = 9,
            REBATE = 10,
            REBATE_LIMIT = 11,
            BothValidPriceCanUse = 12,
            BothValidPriceCanUseTicket = 13,
            SecondValid = 14,
            Present = 15,
            DiamondAndCoin = 16, WeeklyDiscountStore = 16, SellType_16 = 16,
            BigGift = 17,
            GiftBox = 18, Package = 18, SellType_18 = 18,
            NEW_BIRD_GIFT = 19,
            FIRST_RECHARGE = 20,
            BUY_FOR_PRESELL = 21,
            BUY_PRESELL_FEATURE = 22,
            BUY_PRESELL_HERO = 23,
        }

        public enum OnSellType
        {
            OffSell = 0,
            OnSell = 1, Selling = 1, ON_SALE = 1, IsSell = 1, INSTORE = 1, BothSell = 1,
        }

        /// <summary>
        /// The entry's key in GameStoreDataManager's map and the tie-break of its sequence sort.
        /// </summary>
        public int ID;
        public int ItemID;
        public string name;
        /// <summary>
        /// Cast straight from the table's integer, so a code with no member here still keeps its
        /// number and just matches none of the names.
        /// </summary>
        public BelongingType Beloning;
        public SellType SellsType;
        public OnSellType OnSell;
        /// <summary>
        /// Primary key of GetItemsWithSequenceSort; smaller values come first.
        /// </summary>
        public int SequenceID;
        public int RareLevel;
        public int MaxBuy;
        public int offsellDescID;

        /// <summary>
        /// Each ItemPriceType_n is the money type of the Price_n with the same suffix;
        /// GetDiscountPrice_n changes only the amount.
        /// </summary>
        public UserData.USERDATETYPE ItemPriceType_1;
        public UserData.USERDATETYPE ItemPriceType_2;
        public UserData.USERDATETYPE ItemPriceType_3;
        public int Price_1;
        public int Price_2;
        public int Price_3;

        /// <summary>Price multiplier; zero or below means full price.</summary>
        public float Discount;

        public DateTime BeginTime;
        public DateTime EndTime;
        /// <summary>
        /// Read from the table, but not used by the sell-window or discount checks.
        /// </summary>
        public DateTime presellEndTime;

        /// <summary>What a package holds.</summary>
        public List<ItemSuitParam> suitList = new List<ItemSuitParam>();

        public int GetDiscountPrice_1()
        {
            return _GetDiscountPrice(Price_1);
        }

        public int GetDiscountPrice_2()
        {
            return _GetDiscountPrice(Price_2);
        }

        public int GetDiscountPrice_3()
        {
            return _GetDiscountPrice(Price_3);
        }

        /// <summary>
        /// The discount applies only while the item is inside its sell window (an unset EndTime
        /// means no end).
        /// </summary>
        private int _GetDiscountPrice(int price)
        {
            if (Discount <= 0)
            {
                return price;
            }
            // The same window rule as GameStoreDataManager.IsValidTime: a default time is an open
            // end and the bounds are inclusive. Change the two together.
            DateTime now = ServerTime.CurServerTime;
            if (BeginTime != default(DateTime) && now < BeginTime)
            {
                return price;
            }
            if (EndTime != default(DateTime) && now > EndTime)
            {
                return price;
            }
            // Math.Round rounds halves to even. Price 100 at 0.8 gives 80, price 5 at 0.5 gives
            // 2.5 which rounds to 2, and price 7 at 0.5 gives 3.5 which rounds to 4. A multiplier
            // above 1 raises the price.
            return (int)Math.Round(price * Discount);
        }
    }
}
