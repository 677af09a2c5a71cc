/*
 * Fills one reusable row of the store's discount list from a StoreItem. UpdateItemInfo shows only
 * the display root that matches the item's belonging type, writes the discounted and original
 * prices with a currency icon, swaps the buy block for an owned label when the item is owned
 * permanently, and then fills in the visuals for that type. Awake copies the widget references
 * from the sibling XDataDiscountCommodityItem component and builds the frame parameters that
 * decoration rows use. Once an item is set, Update rewrites the remaining-time label about once a
 * second. Clicking buy sets the store's opening page and return state, switches to the store
 * state, and for hero, skin and weapon rows passes on the hero id and the row's position in that
 * hero's skin or weapon list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.DataManager.UI;
using selneRo.DataManager.HeroSkins;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.DataManager.WeaponData;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 商城打折列表单项
    /// @verson 2014.04.17
    /// </summary>
    public class DiscountCommodityItem : MonoBehaviour
    {
        /// <summary>
        /// 刷新时间间隔(1/s)
        /// </summary>
        private const float REFRESH_INTERVAL = 1f;

        /// <summary>
        /// The widget references below are copied from XDataDiscountCommodityItem in Awake; when
        /// that component is absent they all stay null.
        /// </summary>
        private GameObject objBuyItem;
        private UILabel ownItemLabel;
        private UIButton buyItemButton;
        private UILabel priceLabel;
        private UILabel priceAgoLabel;
        private UILabel itemName;
        private UILabel discountTime;

        private GameObject objHeroRoot;
        private UITexture heroIcon;

        private GameObject objHeroSkinRoot;
        private UITexture heroSkinIcon;
    
        private GameObject objDecorationRoot;
        private UITexture decorationIcon;
        private GameObject decorationEffect;

        private GameObject objRuneRoot;
        private UITexture texRuneIcon;
        private UITexture texRuneFrame;
        private UITexture runeBg;

        private GameObject objWeaponRoot;
        private Transform weaponRoot;
        
        private GameObject objCardPackage;
        private UISprite cardPackageSprite;

        /// <summary>
        /// Bundles the name label, frame texture and effect root, so DecorationItemData can hand
        /// all three to ShapeFrameDisplay.ShowFrameInfo in one argument.
        /// </summary>
        private ShapeFrameDisplay.Param mShapeFrameParam;
        /// <summary>
        /// Stays -1 until a skin row has been shown; it is written only through the CurHeroSkinId
        /// setter, which also refreshes mCurSkinStoreItem.
        /// </summary>
        private int mCurHeroSkinId = -1;
        private StoreItem mCurSkinStoreItem = null;

        public int CurHeroSkinId
        {
            get
            {
                return mCurHeroSkinId;
            }
            private set
            {
                mCurHeroSkinId = value;

                // The store item is looked up again on every set, so the id and the matching
                // HeroSkin store entry always change together.
                mCurSkinStoreItem = cybeZo.TSingleton<GameStoreDataManager>
                            .GetInstance()
                            .GetStoreItemByTmplID(StoreItem.BelongingType.HeroSkin, mCurHeroSkinId);
            }
        }

        /// <summary>
        /// Store page opened on click. Card-package entries leave whatever value an
        /// earlier entry set here, since the item is reused by the scroll list.
        /// </summary>
        private UIMenuData.StoreItemType nextPageType = UIMenuData.StoreItemType.Hero;

        /// <summary>
        /// 当前项的信息
        /// </summary>
       private StoreItem discountItem;

        /// <summary>
        /// 列表缓存的Transform
        /// </summary>
        private Transform mCachedTrans = null;

        /// <summary>
        /// 定时器用
        /// </summary>
        private float mCurWaitTime = 0;

        /// <summary>
        /// The hero id passed to StoreMenuPanel.StoreItemInfo on click. It is read only for hero,
        /// skin and weapon rows, and each of those sets it in UpdateItemInfo: hero rows use the
        /// item id directly, and skin and weapon rows look it up.
        /// </summary>
        private int heroItemID = 0;

        /// <summary>
        /// Position of this skin or weapon inside its hero's list, or -1 when none is found.
        /// OnClickBuy copies it to HeroAvatarView.
        /// </summary>
        private int itemIndex = -1;

        /// <summary>
        /// Found under objBuyItem at "Discount/Icon" by InitCompent, so it is set only after a row
        /// has been initialised with objBuyItem present.
        /// </summary>
        private UISprite sellIcon;

        private void Awake()
        {
            XDataDiscountCommodityItem xData = GetComponent<XDataDiscountCommodityItem>();
            if (xData)
            {
                objBuyItem = xData.objBuyItem;
                ownItemLabel = xData.ownItemLabel;
                buyItemButton = xData.buyItemButton;
                priceLabel = xData.priceLabel;
                priceAgoLabel = xData.priceAgoLabel;
                itemName = xData.itemName;
                
                objHeroRoot = xData.objHeroRoot;
            	heroIcon = xData.heroIcon;

                objHeroSkinRoot = xData.objHeroSkinRoot;
                heroSkinIcon = xData.heroSkinIcon;

                objDecorationRoot = xData.objDecorationRoot;
                decorationIcon = xData.decorationIcon;
            	decorationEffect = xData.decorationEffect;

            	objRuneRoot = xData.objRuneRoot;
                texRuneIcon = xData.texRuneIcon;
                texRuneFrame = xData.texRuneFrame;
                runeBg = xData.runeBg;

                objWeaponRoot = xData.objWeaponRoot;
            	weaponRoot = xData.weaponRoot;

                objCardPackage = xData.objCardPackage;
                cardPackageSprite = xData.cardPackageSprite;

                discountTime = xData.discountTime;
            }

            // This is built after the copy above so that it captures the assigned itemName,
            // decorationIcon and decorationEffect. If it were built earlier it would hold nulls.
            mShapeFrameParam = new ShapeFrameDisplay.Param
            {
                lbDecorationName = itemName, 
                texHeadFrame = decorationIcon,
                objEffectRoot = decorationEffect,
            };
            // Cached for the child lookups in SetWeaponCamera.
            mCachedTrans = transform;
        }

        /// <summary>
        /// Resets a reused row. Each type root is switched on only when its type matches Beloning,
        /// so at most one root is active. The owned label is hidden and the buy block is shown,
        /// which is the default that PermanentItemData may later reverse.
        /// </summary>
        private void InitCompent(StoreItem discountItem)
        {
            if (objRuneRoot)
            {
                objRuneRoot.SetActive(discountItem.Beloning == StoreItem.BelongingType.Fuwen);
            }
            if (objHeroRoot)
            {
                objHeroRoot.SetActive(discountItem.Beloning == StoreItem.BelongingType.Hero);
            }
            if (objHeroSkinRoot)
            {
                objHeroSkinRoot.SetActive(discountItem.Beloning == StoreItem.BelongingType.HeroSkin);
            }
            if (objDecorationRoot)
            {
                objDecorationRoot.SetActive(discountItem.Beloning == StoreItem.BelongingType.Decoration);
            }
            if (objWeaponRoot)
            {
                objWeaponRoot.SetActive(discountItem.Beloning == StoreItem.BelongingType.Weapon);
            }
            if (objCardPackage)
            {
                objCardPackage.SetActive(discountItem.Beloning == StoreItem.BelongingType.CardPackage);
            }
            if (ownItemLabel)
            {
                ownItemLabel.gameObject.SetActive(false);
            }
            if (objBuyItem)
            {
                objBuyItem.gameObject.SetActive(true);
                // The path is relative to the buy block. The sprite found here is what
                // SetDiscountPriceState writes the currency icon into.
                Transform icon = objBuyItem.transform.FindChild("Discount/Icon");
                if (icon)
                {
                    sellIcon = icon.GetComponent<UISprite>();
                }
            }
        }

        /// <summary>
        /// Called for each row the page's scroll view fills. A null or non-StoreItem argument sets
        /// discountItem to null, so Update also stops refreshing the timer for this row.
        /// </summary>
        public void UpdateItemInfo(object data)
        {
            discountItem = data as StoreItem;
            if (null == discountItem)
            {
                Debug.Log("UpdateItemInfo error ");
                return;
            }
            if (objBuyItem != null)
            {
                Transform panelStore = objBuyItem.transform;
                // Assigning onClick, rather than adding to it, replaces the handler from the row's
                // earlier use, so a recycled row never fires two buy handlers.
                Transform buttonPanel = panelStore.Find("buttonPanel/Button");
                if (buttonPanel)
                {
                    UIEventListener.Get(buttonPanel.gameObject).onClick = OnClickBuy;
                }
            }

            // The order matters. InitCompent finds sellIcon before setPriceLabel writes to it, and
            // it resets the owned or buy state before PermanentItemData decides whether the item
            // is already owned.
            InitCompent(discountItem);

            setPriceLabel(discountItem);

            PermanentItemData(discountItem, discountItem.Beloning);

            // nextPageType picks the store page opened on click: skin and weapon rows open the
            // hero page too. Card packages get no visuals here beyond their root.
            switch (discountItem.Beloning)
            {
                case StoreItem.BelongingType.Hero:
                    {
                        nextPageType = UIMenuData.StoreItemType.Hero;
                        HeroItemData(discountItem);
                        heroItemID = discountItem.ItemID;
                        break;
                    }
                case StoreItem.BelongingType.HeroSkin:
                    {
                        nextPageType = UIMenuData.StoreItemType.Hero;
                        HeroSkinItemData(discountItem);
                        // This runs after HeroSkinItemData. Both read discountItem.ItemID; this
                        // one resolves the owning hero and the skin's index.
                        GetSkinIndexHeroID();
                        break;
                    }
                case StoreItem.BelongingType.Fuwen:
                    {
                        nextPageType = UIMenuData.StoreItemType.Fuwen;
                        RuneItemData(discountItem);
                        break;
                    }
                case StoreItem.BelongingType.Decoration:
                    {
                        nextPageType = UIMenuData.StoreItemType.ShapeFrame;
                        DecorationItemData(discountItem);
                        break;
                    }
                case StoreItem.BelongingType.Weapon:
                    {
                        nextPageType = UIMenuData.StoreItemType.Hero;
                        WeaponItemData(discountItem);
                        GetWeaponIndexHeroID();
                        break;
                    }
                case StoreItem.BelongingType.CardPackage:
                    {
                        break;
                    }
            }

        }

        private void Update()
        {
            if (null == discountItem)
            {
                return;
            }
            // Leftover time is dropped on reset, so refreshes come slightly over a second apart.
            // For example, with deltaTime 0.3 the total reaches 1.2 on the fourth frame, the label
            // refreshes, and the 0.2 overshoot is discarded.
            mCurWaitTime += Time.deltaTime;
            if (mCurWaitTime > REFRESH_INTERVAL)
            {
                mCurWaitTime = 0;
                discountTime.text = StoreHelper.GetBuyRemainTimeString(discountItem.EndTime);
            }
        }

        /// <summary>
        /// Re-runs only the owned check. It can hide the buy block but never shows it again.
        /// </summary>
        protected void UpdateOwnState()
        {
            if (discountItem != null)
            {
                PermanentItemData(discountItem, discountItem.Beloning);
            }
            else
            {
                UnityEngine.Debug.Log("discountItem error");
            }
        }

        private void OnClickBuy(GameObject go)
        {
            // The opening page and the Lobby return state are written before
            // ChangeState(GameState.Store), so both are already set when the state changes.
            TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = nextPageType;

            TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = GameState.Lobby;

            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Store);

            if (discountItem != null)
            {
                if (discountItem.Beloning == StoreItem.BelongingType.Weapon ||
                    discountItem.Beloning == StoreItem.BelongingType.HeroSkin ||
                    discountItem.Beloning == StoreItem.BelongingType.Hero)
                {
                    // Weapon rows write the weapon index and skin rows write the skin index. Hero
                    // rows write neither, so those HeroAvatarView fields keep whatever was last
                    // set.
                    if (discountItem.Beloning == StoreItem.BelongingType.Weapon)
                    {
                        HeroAvatarView.discountWeaponIndex = itemIndex;
                    }
                    if (discountItem.Beloning == StoreItem.BelongingType.HeroSkin)
                    {
                        HeroAvatarView.discountSkinIndex = itemIndex;
                    }
                

                    // heroItemID is 0 here for a skin without data or a weapon usable by other
                    // than exactly one hero.
                    StoreMenuPanel.StoreItemInfo(heroItemID);   
                }
            }
        }

        /// <summary>
        /// 获取皮肤对应英雄
        /// </summary>
        private void GetSkinIndexHeroID()
        {  
            // If the skin has no data, skinItem stays null and heroItemID stays 0.
            heroItemID = 0;
            itemIndex = -1;
            HeroSkinsData skinItem = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(discountItem.ItemID);
            if (null != skinItem)
            {
                heroItemID = skinItem.HeroID;
            }

            if (heroItemID != 0)
            {
                // The index is the skin's position in the hero's list. For example, the hero's
                // third skin gives itemIndex 2, and a skin missing from the list leaves -1.
                List<HeroSkinsData> skinList = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(heroItemID);
                for (int i = 0; i < skinList.Count; i++)
                {
                    if (skinList[i].ID == skinItem.ID)
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }
           
        }

        /// <summary>
        /// 获取武器对应英雄及索引
        /// </summary>
        private void GetWeaponIndexHeroID()
        {
            List<DynamicCharactorData> listCharactor = WeaponHelper.GetWeaponCanUseHeroDataList(discountItem.ItemID);
            // A hero is picked only when exactly one hero can use the weapon; shared weapons leave
            // heroItemID at 0.
            heroItemID = 0;
            itemIndex = -1;
            if (listCharactor.Count == 1)
            {
                heroItemID = listCharactor[0].RoleID;
            }

            if (heroItemID != 0)
            {
                // The same search over the hero's weapon ids. A weapon at position 1 of {a, b, c}
                // gives itemIndex 1.
                int[] weaponList = WeaponHelper.GetWeaponsByHeroID(heroItemID);
                for (int i = 0; i < weaponList.Length; i++)
                {
                    if (weaponList[i] == discountItem.ItemID)
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }
           

        }

        /// <summary>
        /// 设置显示货币图标
        /// </summary>
        /// <param name="discountItem"></param>
        private void setPriceLabel(StoreItem discountItem)
        {
            // Left empty, so the original-price label shows only the number.
            string priceName = string.Empty;
            // The two both-valid sell types show price 1 and its currency, and SecondValid shows
            // price 2 and its currency. Any other sell type leaves the labels and icon as the
            // row's previous use left them.
            if ((discountItem.SellsType == StoreItem.SellType.BothValidPriceCanUse) ||
                (discountItem.SellsType == StoreItem.SellType.BothValidPriceCanUseTicket))
            {
                SetDiscountPriceState(discountItem.GetDiscountPrice_1().ToString(),
                                      discountItem.Price_1.ToString(), priceName,
                                      EnumHelper.MoneyIcon(discountItem.ItemPriceType_1));
            }
            else if (discountItem.SellsType == StoreItem.SellType.SecondValid)
            {
                SetDiscountPriceState(discountItem.GetDiscountPrice_2().ToString(),
                                      discountItem.Price_2.ToString(), priceName,
                                      EnumHelper.MoneyIcon(discountItem.ItemPriceType_2));
            }
        }

        /// <summary>
        /// 显示价格状态
        /// </summary>
        /// <param name="discountPrice">折扣价格</param>
        /// <param name="agoPrice">原价</param>
        /// <param name="priceName">货币类型</param>
        /// <param name="spriteName">货币图标</param>
        private void SetDiscountPriceState(string discountPrice,string agoPrice, string priceName,string spriteName)
        {
            if (priceLabel != null)
            {
                priceLabel.text = discountPrice;
            }
            if (priceAgoLabel)
            {
                // With the empty priceName from setPriceLabel, an original price of 200 shows as
                // "200".
                priceAgoLabel.text = string.Format("{0}{1}",priceName,agoPrice);
            }

            sellIcon.spriteName = spriteName;
        }
        
        /// <summary>
        /// 显示已永久拥有的商品
        /// </summary>
        private void PermanentItemData(StoreItem discountItem, StoreItem.BelongingType itemType)
        {
            // Rune rows skip the owned check, so they always keep the buy block that InitCompent
            // showed.
            if ((null == discountItem) || (discountItem.Beloning == StoreItem.BelongingType.Fuwen))
            {
                return;
            }
            // Only a permanently owned item changes the state; a time-limited or unowned item
            // keeps the buy block shown.
            bool isPermanentItem = TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(itemType, discountItem.ItemID);
            if (isPermanentItem)
            {
                if (objBuyItem)
                {
                    objBuyItem.gameObject.SetActive(false);
                }
                if (ownItemLabel)
                {
                    ownItemLabel.gameObject.SetActive(true);
                }
            }           
        }

        /// <summary>
        /// 英雄显示
        /// </summary>
        /// <param name="discountItem"></param>
        private void HeroItemData(StoreItem discountItem)
        {
            // The store item id is used as the character data id. When no data is found, the name
            // and icon are left unchanged.
            DynamicCharactorData actorData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(discountItem.ItemID);
            if (null == actorData)
            {
                Debug.LogError("actorData is null");
                return;
            } 
            if (itemName != null)
            {
                itemName.text = UITools.CheckLanguageString(itemName, actorData.Name);
            }
           
            // The half-body picture arrives through the callback, and the icon is updated only
            // then.
            HeroPictureManager
                .Instance.GetHeroDefaultHalfSkin(actorData.RoleID, (Texture2D tex) =>
                {
                    if (heroIcon != null)
                    {
                        heroIcon.mainTexture = tex;
                    }
                });
        }

        /// <summary>
        /// 皮肤显示
        /// </summary>
        /// <param name="discountItem"></param>
        private void HeroSkinItemData(StoreItem discountItem)
        {
            HeroSkinsData skinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(discountItem.ItemID);
            if (null == skinData)
            {
                Debug.LogError("UpdateItemInfo error ");
                return;
            } 

            // Going through the property also refreshes mCurSkinStoreItem for this skin.
            CurHeroSkinId = skinData.ID;

            if (itemName != null)
            {
                itemName.text = UITools.CheckLanguageString(itemName, skinData.Name);
            }

            if (heroSkinIcon)
            {
                // Cleared before the request, so a reused row does not keep showing the previous
                // skin until the callback supplies the new texture.
                heroSkinIcon.mainTexture = null;
            }

            HeroPictureManager
                .Instance.GetHeroSkinHalfBody(CurHeroSkinId, (Texture2D tex) =>
                {
                    if (heroSkinIcon)
                    {
                        heroSkinIcon.mainTexture = tex;
                    }
                });
        }

        /// <summary>
        /// 符文显示
        /// </summary>
        /// <param name="discountItem"></param>
        private void RuneItemData(StoreItem discountItem)
        {
            BattleProp battleProp = TSingleton<BattlePropManager>.GetInstance().GetData(discountItem.ItemID);
            if (null != battleProp)
            {
                int spellLevel = battleProp.SpellLevel;
                // A direct cast: a rune whose SubClass is not a PropSubClass_Inscription throws
                // here, before any texture is set.
                PropSubClass_Inscription inscription = (PropSubClass_Inscription)battleProp.SubClass;
                if (texRuneIcon != null)
                {
                    texRuneIcon.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(battleProp.Icon);
                }
                if (texRuneFrame != null)
                {
                    // The frame texture depends on both the icon and the spell level, so the same
                    // icon can show different frames.
                    texRuneFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(battleProp.Icon, spellLevel);

                }
                if (runeBg != null)
                {
                    runeBg.mainTexture = InscriptionImageManager.Instance.GetInscriptionBgTexture(inscription);
                }
                if (itemName != null)
                {
                    itemName.text = string.Format("{0}",battleProp.Name);
                }
            }
        }

        /// <summary>
        /// 头像框显示
        /// </summary>
        /// <param name="discountItem"></param>
        private void DecorationItemData(StoreItem discountItem)
        {
            // Uses the parameters built in Awake, so the name, frame and effect go into the
            // widgets copied there.
            ShapeFrameDisplay.ShowFrameInfo(mShapeFrameParam, discountItem.ItemID);
        }

        /// <summary>
        /// 武器显示
        /// </summary>
        /// <param name="discountItem"></param>
        private void WeaponItemData(StoreItem discountItem)
        {
            // The camera is pointed at this row's view anchors before the model is loaded into
            // weaponRoot.
            SetWeaponCamera();

            WeaponData weaponData = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(discountItem.ItemID);
            if (null != weaponData)
            {
                // A weapon with an empty Model1 logs and stops, so neither the model nor the name
                // is shown.
                if (weaponData.Model1.Equals(string.Empty) || weaponData.Model1 == string.Empty)
                {
                    Debug.LogError("weaponData is null");
                    return;
                }
                UIWeaponLoader.ShowWeaponModel(weaponRoot, weaponData, UIWeaponLoader.UseParam.Param1);
                if (itemName != null)
                {
                    // The name text takes the weapon's attribute colour.
                    itemName.color = weaponData.AttributeColor;
                    itemName.text = UITools.CheckLanguageString(itemName, weaponData.Name);
                }
            }
        }

        /// <summary>
        /// 设置武器相机参数
        /// </summary>
        private void SetWeaponCamera()
        {
            // Each anchor is looked up under this row's ShowWeapon child.
            Transform curentViewLeft = mCachedTrans.Find("ShowWeapon/ViewTopLeft");
            Transform curentViewRight = mCachedTrans.Find("ShowWeapon/ViewBottomRight");
            Transform curentCamera = mCachedTrans.Find("ShowWeapon/CameraView");
            // The same WeaponViewCamera.Instance is repointed to this row's anchors each time a
            // weapon row is filled.
            if (WeaponViewCamera.Instance != null)
            {
                WeaponViewCamera.Instance.SetViewParam(curentViewLeft, curentViewRight, curentCamera);
            }
        }

    }
}
