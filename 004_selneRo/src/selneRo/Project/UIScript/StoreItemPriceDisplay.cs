/*
 * Decides which purchase panel a store item shows and fills in its prices. Awake can replace every
 * Inspector setting with values from an XDataStoreItemPriceDisplay on the same GameObject.
 * ShowPriceInfo is the entry point and runs its checks in a fixed order: owned, off sale, missing
 * hero, time-limited, and finally the price. Only the first case that matches is shown. ShowPrice
 * picks either the two-price layout or the one-price layout, and ShowSinglePrice chooses between a
 * plain price and a discounted price by searching child paths under the can-buy root.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.GameLogic;
using selneRo.GameLogic.Store;
using GameHallLogic = selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.DataManager.UIString;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using cybeZo;


namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 商品价格显示逻辑
    /// </summary>
    public class StoreItemPriceDisplay : MonoBehaviour
    {
        /// <summary>
        ///  可以购买的物品显示界根点
        /// </summary>
        public GameObject objCanBuyRoot;

        /// <summary>
        /// 不可购买的物品的显示界面
        /// </summary>
        public GameObject objCanNotBuyRoot;

        /// <summary>
        /// 已拥有的提示
        /// </summary>
        public GameObject objOwnedTips;

        /// <summary>
        /// 不可购买的原因
        /// </summary>
        public UILabel lbCanNotBuyReason;

        /// <summary>
        /// 只有一种价格类型时，显示界面的根节点
        /// </summary>
        public GameObject objOnePriceRoot;

        /// <summary>
        /// 显示两种价格类型时，显示界面的根节点
        /// </summary>
        public GameObject objTwoPriceRoot;

        /// <summary>
        /// 只有一种价格类型时，显示界面中，价格类型的图标
        /// </summary>
        public UISprite sprOnePrice_PriceIcon;

        /// <summary>
        /// 只有一种价格类型时，显示界面中，价格的值
        /// </summary>
        public UILabel lbOnePrice_PriceNum;

        /// <summary>
        /// 显示两种价格类型时，显示界面中，钻石价格类型的值
        /// </summary>
        public UILabel lbTwoPrice_DiamondNum;

        /// <summary>
        /// 显示两种价格类型时，显示界面中，金币价格类型的值
        /// </summary>
        public UILabel lbTwoPrice_GoldNum;

        /// <summary>
        /// 对于一个商品，是否需要检查需要购买的英雄
        /// </summary>
        public bool needCheckUseHero = true;


        /// <summary>
        /// 对于一个商品，是否需要检查限时商品
        /// </summary>
        public bool checkIsTimeLimitItem = false;


        /// <summary>
        /// 购买礼包需求没达成并且是时间限购礼包的时候使用图标
        /// </summary>
        public bool packageLimitUseIcon = false;

        /// <summary>
        /// 限时购买提示
        /// </summary>
        public GameObject objPackageLimitIcon;

        /// <summary>
        /// Background sprite of the buy button, found under the price root by ShowSinglePrice. It
        /// is kept between calls, so when no matching child is found the call reuses whatever was
        /// found before, or null if nothing has been found yet.
        /// </summary>
        private UISprite buyButtonBG;

        /// <summary>
        /// When an XDataStoreItemPriceDisplay sits on the same GameObject, all fields here are
        /// overwritten from it. Without one, the serialized Inspector values stay in effect.
        /// </summary>
        void Awake()
        {
            XDataStoreItemPriceDisplay data = GetComponent<XDataStoreItemPriceDisplay>();
            if (data != null)
            {
                // The enabled flag is copied too, so a disabled data component leaves this
                // component disabled as well.
                enabled = data.enabled;

                objCanBuyRoot = data.objCanBuyRoot;

                objCanNotBuyRoot = data.objCanNotBuyRoot;

                objOwnedTips = data.objOwnedTips;

                lbCanNotBuyReason = data.lbCanNotBuyReason;

                objOnePriceRoot = data.objOnePriceRoot;

                objTwoPriceRoot = data.objTwoPriceRoot;

                sprOnePrice_PriceIcon = data.sprOnePrice_PriceIcon;

                lbOnePrice_PriceNum = data.lbOnePrice_PriceNum;

                lbTwoPrice_DiamondNum = data.lbTwoPrice_DiamondNum;

                lbTwoPrice_GoldNum = data.lbTwoPrice_GoldNum;

                needCheckUseHero = data.needCheckUseHero;

                checkIsTimeLimitItem = data.checkIsTimeLimitItem;

                packageLimitUseIcon = data.packageLimitUseIcon;

                objPackageLimitIcon = data.objPackageLimitIcon;
            }
        }

        /// <summary>
        /// Each branch switches the root objects on or off. The last two cases, missing hero and
        /// time-limited, return early, so ShowPrice is reached only when no earlier check matched.
        /// Every state toggle is guarded by a null check, so any of the referenced objects may be
        /// left unassigned.
        /// </summary>
        public void ShowPriceInfo(StoreItem.BelongingType itemType, int itemID)
        {
            // Returns true only for non-stackable item types that the time-limit manager reports
            // as permanent, so stackable items always go on to the later checks.
            bool isOwned = CheckShowOwned(itemType, itemID);
            if (isOwned)
            {
                //显示已拥有的界面
                if(objCanBuyRoot)
                {
                    // An owned item shows the can't-buy root with only the owned tip visible. The
                    // reason label and the limit icon are hidden so that state left over from a
                    // previously shown item does not remain.
                    objCanBuyRoot.SetActive(false);
                }
                if (objCanNotBuyRoot)
                {
                    objCanNotBuyRoot.SetActive(true);
                }
                if (objOwnedTips)
                {
                    objOwnedTips.SetActive(true);
                }
                if (lbCanNotBuyReason)
                {
                    lbCanNotBuyReason.cachedGameObject.SetActive(false);
                }

                if(objPackageLimitIcon)
                {
                    objPackageLimitIcon.SetActive(false);
                }
            }
            else
            {
                string sBuyReason;
                // A true result means the item cannot be bought, and sBuyReason carries the text
                // used below. This branch is reached only for items that are not owned.
                bool isOffSell = GamePropHelper.Instance.CheckOffSell(itemType, itemID, out sBuyReason);
                if (isOffSell)
                {
                    if (objCanBuyRoot)
                    {
                        objCanBuyRoot.SetActive(false);
                    }
                    if (objCanNotBuyRoot)
                    {
                        objCanNotBuyRoot.SetActive(true);
                    }
                    if (objOwnedTips)
                    {
                        objOwnedTips.SetActive(false);
                    }
                    if (lbCanNotBuyReason)
                    {
                        lbCanNotBuyReason.cachedGameObject.SetActive(false);
                    }
                    // The reason label and the limit icon are both hidden first, and then at most
                    // one of them is turned back on by the test below.
                    if(objPackageLimitIcon)
                    {
                        objPackageLimitIcon.SetActive(false);
                    }
                    // The UI string with ID 1005 is compared against the returned reason to choose
                    // between the icon and the text.
                    string packageLimitStr = cybeZo.TSingleton<UIStringDataManager>.GetInstance().GetString(1005);
                    // The icon is shown only when the reason equals that string and
                    // packageLimitUseIcon is set. In any other case the label shows the reason
                    // text, for example the same string when packageLimitUseIcon is false. If the
                    // needed object is unassigned, no reason is shown at all.
                    if (sBuyReason.Equals(packageLimitStr) && packageLimitUseIcon)
                    {
                        if (objPackageLimitIcon)
                        {
                            objPackageLimitIcon.SetActive(true);
                        }
                    }
                    else if (lbCanNotBuyReason)
                    {
                        lbCanNotBuyReason.cachedGameObject.SetActive(true);
                        lbCanNotBuyReason.text = sBuyReason;
                    }
                }
                else 
                {
                    // needCheckUseHero defaults to true, so the hero check runs unless it is
                    // turned off in the Inspector or by the data component.
                    if (needCheckUseHero)
                    {
                        bool isNeedHero = CheckNeedBuyHero(itemType, itemID);
                        if (isNeedHero)
                        {
                            //显示不可以购买的界面
                            if (objCanBuyRoot)
                            {
                                objCanBuyRoot.SetActive(false);
                            }
                            if (objCanNotBuyRoot)
                            {
                                objCanNotBuyRoot.SetActive(true);
                            }
                            if (objOwnedTips)
                            {
                                objOwnedTips.SetActive(false);
                            }
                            if (lbCanNotBuyReason)
                            {
                                // The label is hidden here and then turned on again a few lines
                                // below with the NeedBuyHero text, so in the end it is visible.
                                lbCanNotBuyReason.cachedGameObject.SetActive(false);
                            }
                            if(objPackageLimitIcon)
                            {
                                objPackageLimitIcon.SetActive(false);
                            }
                            if (lbCanNotBuyReason)
                            {
                                lbCanNotBuyReason.cachedGameObject.SetActive(true);
                                lbCanNotBuyReason.text = CanNotBuyReason.NeedBuyHero;
                            }
                            // Returning here skips the time-limit check and the price display.
                            return;
                        }
                    }

                    if (checkIsTimeLimitItem)
                    {
                        // A time-limited item hides both the can-buy and can't-buy roots, so
                        // neither a price nor a reason appears. The owned tip, the reason label
                        // and the limit icon are not touched on this path.
                        bool isTimeLimitItem = TSingleton<TimeLimitItemMgr>.GetInstance().IsItemTimeLimit(itemType, itemID);
                        if (isTimeLimitItem)
                        {
                            if (objCanBuyRoot)
                            {
                                objCanBuyRoot.SetActive(false);
                            }
                            if (objCanNotBuyRoot)
                            {
                                objCanNotBuyRoot.SetActive(false);
                            }
                            return;
                        }
                    }
                    
                    // Reached only for items that are not owned, not off sale, not blocked by a
                    // hero requirement and not time-limited, or whose checks were switched off.
                    ShowPrice(itemType, itemID);
                }
            }
        }


        /// <summary>
        /// 判断是否需要隐藏价格信息，显示已拥有
        /// </summary>
        /// <param name="itemType">商品的类型</param>
        /// <param name="itemID">商品的Id</param>
        private bool CheckShowOwned(StoreItem.BelongingType itemType, int itemID)
        {
            //1.判断道具是否可叠加使用
            bool isOverlapped = GamePropHelper.Instance.IsOverlappedItem(itemType);
            // Stackable types can be bought repeatedly, so they never count as owned.
            if (!isOverlapped)
            {
                //不可叠加使用的物品，，检查是否已拥有
                return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(itemType, itemID);
            } 
            return false;
        }

        /// <summary>
        /// 检查物品是否需要配合某个英雄使用，没有拥有的话，不能购买
        /// </summary>
        /// <param name="itemType">物品的类型</param>
        /// <param name="itemID">需要检查的物品的Id</param>
        private bool CheckNeedBuyHero(StoreItem.BelongingType itemType, int itemID)
        {
            // Returns true only when buying this item requires a hero the user does not have. Item
            // types other than hero skins and weapon skins always return false.
            if (itemType == StoreItem.BelongingType.ST_HERO_SKIN)
            {
                //检查皮肤ID对应的英雄ID
                HeroSkinsData heroSkinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(itemID);
                // An unknown skin ID does not block the purchase.
                if (heroSkinData == null)
                {
                    return false;
                }
                // Skins of the Normal type carry no hero requirement.
                if (HeroSkinType.Normal == heroSkinData.SkinType)
                {
                    return false;
                }
                int heroID = heroSkinData.HeroID;
                bool isOwnHero = TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(StoreItem.BelongingType.ST_HERO, heroID);

                //如果已拥有，则可以购买该商品
                return !isOwnHero;
            }
            else if (itemType == StoreItem.BelongingType.ST_WEAPON_SKIN)
            {
                // A null list does not block the purchase. An empty list skips the loop and
                // returns true, so the item counts as needing a hero.
                List<int> heroIdList = WeaponHelper.GetWeaponCanUseHeroList(itemID);
                if(heroIdList == null)
                {
                    return false;
                }
                // Owning any one listed hero is enough. For example, with the list {3, 7} and hero
                // 7 owned, the loop returns false at index 1.
                for(int index = 0; index < heroIdList.Count; index ++)
                {
                    bool isOwnHero = TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(StoreItem.BelongingType.ST_HERO, heroIdList[index]);
                    if (isOwnHero)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Looks up the store entry by type and template ID. A missing entry hides both roots, so
        /// no price and no reason are shown.
        /// </summary>
        private void ShowPrice(StoreItem.BelongingType itemType, int itemID)
        {
            StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(itemType, itemID);
            if (item == null)
            {
                if(objCanBuyRoot)
                {
                    objCanBuyRoot.SetActive(false);
                }
                if (objCanNotBuyRoot)
                {
                    objCanNotBuyRoot.SetActive(false);
                }
                return;
            }
            if (objCanBuyRoot)
            {
                objCanBuyRoot.SetActive(true);
            }
            if (objCanNotBuyRoot)
            {
                objCanNotBuyRoot.SetActive(false);
            }

           

            // This value and the next combine as hasExpire || !hasBegined, which ShowSinglePrice
            // treats as a reason to show the full price without a discount.
            bool hasBegined = GameHallLogic.StoreHelper.HasExpire(item.BeginTime);
            bool hasExpire = GameHallLogic.StoreHelper.HasExpire(item.EndTime);
            // The two-price layout is used only when both Price_1 and Price_2 are positive, and
            // only discounted prices are shown. For example, slot 1 gold 500 and slot 2 diamond 50
            // puts GetDiscountPrice_2 in the diamond label and GetDiscountPrice_1 in the gold
            // label. A currency found in neither slot shows "0".
            if (item.Price_1 > 0 && item.Price_2 > 0)
            {
                this.objOnePriceRoot.SetActive(false);
                if (objTwoPriceRoot != null)
                {
                    this.objTwoPriceRoot.SetActive(true);
                }

                if (lbTwoPrice_DiamondNum != null)
                {
                    // Slot 1 is checked before slot 2, so if both slots share a currency the label
                    // takes slot 1's value.
                    if (item.ItemPriceType_1 == USERDATETYPE.DT_USER_DIAMOND)
                    {
                        lbTwoPrice_DiamondNum.text = item.GetDiscountPrice_1().ToString();
                    }
                    else if (item.ItemPriceType_2 == USERDATETYPE.DT_USER_DIAMOND)
                    {
                        lbTwoPrice_DiamondNum.text = item.GetDiscountPrice_2().ToString();
                    }
                    else
                    {
                        lbTwoPrice_DiamondNum.text = "0";
                    }
                }
                if (lbTwoPrice_GoldNum != null)
                {
                    if (item.ItemPriceType_1 == USERDATETYPE.DT_USER_GOLD)
                    {
                        lbTwoPrice_GoldNum.text = item.GetDiscountPrice_1().ToString();
                    }
                    else if (item.ItemPriceType_2 == USERDATETYPE.DT_USER_GOLD)
                    {
                        lbTwoPrice_GoldNum.text = item.GetDiscountPrice_2().ToString();
                    }
                    else
                    {
                        lbTwoPrice_GoldNum.text = "0";
                    }
                }
            }
            else
            {
                objOnePriceRoot.SetActive(true);
                if (objTwoPriceRoot != null)
                {
                    objTwoPriceRoot.SetActive(false);
                }

                // The single price comes from the first positive slot in the order 1, 2, 3. If
                // none is positive, the one-price root is shown with its previous label contents
                // unchanged.
                if (item.Price_1 > 0)
                {
                    // The can-buy root is passed as the search root, so the "Price/Bg" and
                    // "Discount" paths are looked up beneath it.
                    ShowSinglePrice(objCanBuyRoot.transform, item.ItemPriceType_1,
                        item.Price_1, item.GetDiscountPrice_1(), hasExpire || !hasBegined);
                }
                else if (item.Price_2 > 0)
                {
                    ShowSinglePrice(objCanBuyRoot.transform, item.ItemPriceType_2,
                        item.Price_2, item.GetDiscountPrice_2(), hasExpire || !hasBegined);
                }
                else if (item.Price_3 > 0)
                {
                    ShowSinglePrice(objCanBuyRoot.transform, item.ItemPriceType_3,
                        item.Price_3, item.GetDiscountPrice_3(), hasExpire || !hasBegined);
                }
            }
        }

        /// <summary>
        /// Shows either the full price or a discount for one currency. bExpire is true when the
        /// item is outside its begin/end window, and in that case the full price is forced.
        /// </summary>
        private void ShowSinglePrice(Transform priceRootT,
            USERDATETYPE priceType, int price, int discountPrice, bool bExpire)
        {
            Transform buyButtonBGT = priceRootT.FindChild("Price/Bg");
            if (buyButtonBGT)
            {
                buyButtonBG = buyButtonBGT.GetComponent<UISprite>();
            }
            // The button background is set for the currency before the discount decision. The
            // discount branch may set it again on a different sprite.
            StoreItem_UI.SetPriceButtonTypeBg(buyButtonBG, priceType);

            // Example: price 100 with discountPrice 80 inside the window takes the discount
            // branch. discountPrice 100, or any expired window, shows 100 as the plain price.
            if (discountPrice == price || bExpire)
            {
                // The discount subtree is hidden so that a discount shown for a previous item does
                // not stay visible.
                if (priceRootT.Find("Discount") != null)
                {
                    priceRootT.Find("Discount").gameObject.SetActive(false);
                }
                if (objOnePriceRoot != null)
                {
                    objOnePriceRoot.SetActive(true);
                }
                if (lbOnePrice_PriceNum != null)
                {
                    lbOnePrice_PriceNum.text = price.ToString();
                }
                if (sprOnePrice_PriceIcon != null)
                {
                    StoreItem_UI.SetPriceTypeIcon(sprOnePrice_PriceIcon, priceType);
                }
            }
            else
            {
                // Layouts that have a "Discount" child show the discounted number in Num and the
                // original in Num_2. They also swap the button background to Discount/Bg and hide
                // the one-price root. Num, Num_2 and Icon are not null-checked, so this layout
                // must contain all three with their components.
                if (priceRootT.Find("Discount") != null)
                {
                    priceRootT.Find("Discount").gameObject.SetActive(true);
                    if (objOnePriceRoot != null)
                    {
                        objOnePriceRoot.SetActive(false);
                    }
                    priceRootT.Find("Discount/Num").GetComponent<UILabel>().text = discountPrice.ToString();
                    priceRootT.Find("Discount/Num_2").GetComponent<UILabel>().text = price.ToString();
                    StoreItem_UI.SetPriceTypeIcon(priceRootT.Find("Discount/Icon").GetComponent<UISprite>(), priceType);

                    buyButtonBGT = priceRootT.FindChild("Discount/Bg");
                    if (buyButtonBGT)
                    {
                        buyButtonBG = buyButtonBGT.GetComponent<UISprite>();
                    }
                    StoreItem_UI.SetPriceButtonTypeBg(buyButtonBG, priceType);
                }
                else
                {//兼容之前老界面
                    // Layouts without a "Discount" child show only the discounted number in the
                    // one-price label. The original price is not displayed.
                    if (objOnePriceRoot != null)
                    {
                        objOnePriceRoot.SetActive(true);
                    }

                    if (lbOnePrice_PriceNum != null)
                    {
                        lbOnePrice_PriceNum.text = discountPrice.ToString();
                    }
                    if (sprOnePrice_PriceIcon != null)
                    {
                        StoreItem_UI.SetPriceTypeIcon(sprOnePrice_PriceIcon, priceType);
                    }
                }
            }
        }
    }
}
