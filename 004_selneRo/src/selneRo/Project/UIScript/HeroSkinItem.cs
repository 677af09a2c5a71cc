/*
 * Drives one skin entry in a hero skin store list. UpdateItemInfo takes a HeroSkinsData and
 * records its ID in CurHeroSkinId, whose setter resolves the matching store item; it then fills
 * price, icon, tags, name and time display. HeroSkinSelection broadcasts selected IDs through
 * UIEventManager; every listening item compares the ID with its own, and only the match
 * highlights, centers and asks for the skin to be applied. Ownership news from UserItemOwnStateMgr
 * refreshes the matching item. Listeners are added in Awake and removed in OnDestroy, so an item
 * receives events for as long as it exists.
 */
using UnityEngine;
using System;
using static selneRo.Project.UIScript.UIEventDefine;
using UserItemOwnStateMgr = selneRo.GameLogic.Store.UserItemOwnStateMgr;
using UserData = selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 皇家皮肤商店物件
    /// </summary>
    public class HeroSkinItem : TagedStoreItem
    {
        public UITexture heroSkinIcon;
        public UILabel heroSkinName;
        public UIItemHighLight highLight;
        public UICenterOnClick centerOnClick;
        public StoreItemPriceInfo priceDisplay;

        /// <summary>
        /// -1 marks an item that has not yet received data through UpdateItemInfo.
        /// </summary>
        private int mCurHeroSkinId = -1;
        public int CurHeroSkinId
        {
            get { return mCurHeroSkinId; }
            // Private, so the ID changes only through UpdateItemInfo; the store item lookup below
            // must finish before anything reads mCurSkinStoreItem.
            private set
            {
                int last = mCurHeroSkinId;
                mCurHeroSkinId = value;
                HeroSkinsData dataByID = HeroSkinsDataManager.GetInstance().GetDataByID(mCurHeroSkinId);
                // An ID with no skin data still updates the ID but leaves mCurSkinStoreItem
                // holding whatever was resolved for the previous ID.
                if (dataByID == null)
                {
                    return;
                }

                // Skin type 1 is looked up through the hero's own store entry. For example, a
                // type-1 skin of hero 5 resolves to the HERO store item with template ID 5, while
                // any other skin resolves to the HEROSKIN item with the skin's own ID.
                if (dataByID.SkinType == 1)
                {
                    mCurSkinStoreItem =
                        GameStoreDataManager.GetInstance()
                            .GetStoreItemByTmplID(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HERO,
                                dataByID.HeroID);
                }
                else
                {
                    mCurSkinStoreItem = GameStoreDataManager.GetInstance()
                        .GetStoreItemByTmplID(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HEROSKIN,
                            dataByID.ID);
                }
            }
        }


        /// <summary>
        /// Store entry for the current skin; null when the store has none, which suppresses the
        /// tags and the UpdateItemData message.
        /// </summary>
        private StoreItem mCurSkinStoreItem;


        void Awake()
        {
            // When the prefab carries an XDataHeroSkinItem, its references replace the serialized
            // fields; without it, the fields set on this component are used as they are.
            var xData = GetComponent<XDataHeroSkinItem>();
            if (xData != null)
            {
                enabled = xData.enabled;
                heroSkinIcon = xData.heroSkinIcon;
                heroSkinName = xData.heroSkinName;

                objDiscountTag = xData.objDiscountTag;
                objNewTag = xData.objNewTag;
                objTimeTag = xData.objTimeTag;

                // When a highlight object exists, the UIItemHighLight component is added on
                // demand, so the selection handlers always find one to flag.
                if (xData.highLight != null)
                {
                    highLight = xData.highLight.gameObject.GetComponent<UIItemHighLight>();
                    if (highLight == null)
                    {
                        highLight = xData.highLight.gameObject.AddComponent<UIItemHighLight>();
                    }
                }

                priceDisplay = xData.priceDisplay.gameObject.GetComponent<StoreItemPriceInfo>();

                centerOnClick = xData.centerOnClick;
            }

            UIHelper.CheckComponent(heroSkinIcon);
            UIHelper.CheckComponent(heroSkinName);

            UIHelper.CheckComponent(highLight);
            UIHelper.CheckComponent(centerOnClick);

            // Listeners are registered last, after every reference is wired, because a broadcast
            // calls handlers that use highLight and centerOnClick.
            this.InitEvent();
        }



        void InitEvent()
        {
            UIEventManager.Instance.AddEventListener(NormalEvent.SelectHero_SelectSkin, this.OnSkinItemSelected);
            UIEventManager.Instance.AddEventListener(NormalEvent.SelectHero_SelectSkinImm, this.OnSkinItemSelectedImm);
            // This is a C# event on a singleton, so the matching unsubscription in RemoveEvent is
            // what stops the manager from calling into a destroyed item.
            UserItemOwnStateMgr.GetInstance().OnAddNewItem += this._OnUserObtainNewItem;
        }

        void RemoveEvent()
        {
            UIEventManager.Instance.RemoveEventListener(NormalEvent.SelectHero_SelectSkin, this.OnSkinItemSelected);
            UIEventManager.Instance.RemoveEventListener(NormalEvent.SelectHero_SelectSkinImm, this.OnSkinItemSelectedImm);
            UserItemOwnStateMgr.GetInstance().OnAddNewItem -= this._OnUserObtainNewItem;
        }

        void OnDestroy()
        {
            RemoveEvent();

        }

        /// <summary>
        /// Ownership updates arrive for both HERO and HEROSKIN; a HERO update matches only a type-1
        /// skin by its hero ID, and a HEROSKIN update matches by skin ID.
        /// </summary>
        void _OnUserObtainNewItem(StoreItem.BelongingType itemType, int itemId)
        {
            if (itemType == StoreItem.BelongingType.HEROSKIN || itemType == StoreItem.BelongingType.HERO)
            {
                var skinData = HeroSkinsDataManager.GetInstance().GetDataByID(this.CurHeroSkinId);
                bool matched = itemType == StoreItem.BelongingType.HERO
                    ? skinData != null && skinData.SkinType == (int)SkinType.right && itemId == skinData.HeroID
                    : itemId == this.CurHeroSkinId;
                if (matched)
                {
                    // Price is refreshed first, then the skin is requested again:
                    // RequestSelectSkin refuses unowned skins while online, and the new ownership
                    // now lets the request through.
                    this.UpdatePriceInfo();
                    RequestSelectSkin(this.CurHeroSkinId);
                    if (mCurSkinStoreItem != null)
                    {
                        this.ShowStoreItemTag(StoreItem.BelongingType.HEROSKIN, CurHeroSkinId, mCurSkinStoreItem);
                    }
                }
            }
        }

        #region API

        public override string GetItemType()
        {
            return "HeroSkinItem";
        }

        public override void UpdateItemInfo(object data)
        {
            // Any other object type, including null, is logged and leaves the item showing its
            // previous skin.
            var skinData = data as HeroSkinsData;
            if (skinData == null)
            {
                print("UpdateItemInfo error ");
                return;
            }

            // Set first: the setter resolves mCurSkinStoreItem, which the tag and UpdateItemData
            // steps below read, and the price and icon steps read the ID.
            this.CurHeroSkinId = skinData.ID;
            this.UpdatePriceInfo();
            this.ShowSkinIcon();

            if (mCurSkinStoreItem != null)
            {
                this.ShowStoreItemTag(StoreItem.BelongingType.HEROSKIN, CurHeroSkinId, mCurSkinStoreItem);
            }

            if (heroSkinName != null)
            {
                heroSkinName.text = UITools.CheckLanguageString(heroSkinName, skinData.Name);
            }

            // This component is optional; without it, no time limit is shown.
            TimeLimitItemDisplay timeDisplay = GetComponent<TimeLimitItemDisplay>();

            if (timeDisplay)
            {
                timeDisplay.ShowItemTime(StoreItem.BelongingType.HEROSKIN, CurHeroSkinId);
            }

            if (mCurSkinStoreItem != null)
            {
                // Passes the resolved store item to any component on this GameObject that has an
                // UpdateItemData method; DontRequireReceiver keeps the call silent when none
                // exists.
                gameObject.SendMessage("UpdateItemData",mCurSkinStoreItem, SendMessageOptions.DontRequireReceiver);
            }
        }

        protected virtual void ShowSkinIcon()
        {
            // The ID is copied before the callback-based load because the callback reads
            // CurHeroSkinId when it runs, and only the copy tells which skin the texture was
            // requested for.
            int requestedSkinId = CurHeroSkinId;
            selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroSkinLoadingBody(requestedSkinId,t =>
            {
                // A result for a skin this item no longer shows is ignored.
                if (heroSkinIcon != null && requestedSkinId == CurHeroSkinId)
                {
                    heroSkinIcon.mainTexture = t;
                }
            });
        }

        void OnClick()
        {
            if (centerOnClick)
            {
                centerOnClick.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }

            var skinData = HeroSkinsDataManager.GetInstance().GetDataByID(CurHeroSkinId);
            if (skinData != null)
            {
                // Type-1 skins open the buy panel for the hero itself, keyed by hero ID; other
                // skins open it for the skin. Skin data is re-read here instead of using
                // mCurSkinStoreItem, and a missing store entry passes 0 as the store item ID.
                if (skinData.SkinType == 1)
                {
                    var storeItem = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HERO, skinData.HeroID);
                    StoreMenuPanel.CallBuyItemPanel(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HERO, skinData.HeroID, storeItem == null ? 0 : storeItem.ID);
                }
                else
                {
                    var storeItem = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HEROSKIN, CurHeroSkinId);
                    StoreMenuPanel.CallBuyItemPanel(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.HEROSKIN, CurHeroSkinId, storeItem == null ? 0 : storeItem.ID);
                }
            }
        }

        static void ShowBuySkinPanel(StoreItem storeItem)
        {
            if (storeItem != null)
            {
                StoreMenuPanel.CallBuyItemPanel(storeItem.Beloning, storeItem.ItemID, storeItem.ID);
            }
        }

        void OnSkinItemSelected(object param)
        {
            int id;
            try
            {
                // Unboxing needs an exact boxed int, so null or another numeric type throws and is
                // logged instead of selecting. Every item receives every broadcast, and the
                // equality check below leaves all but the matching item untouched.
                id = (int)param;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return;
            }

            if (id.Equals(CurHeroSkinId))
            {
                if (highLight)
                {
                    highLight.IsSelected = true;
                }
                gameObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);
                RequestSelectSkin(this.CurHeroSkinId);
            }
        }

        /// <summary>
        /// Uses the same matching as OnSkinItemSelected, but the matched item also forwards OnClick
        /// to centerOnClick.
        /// </summary>
        void OnSkinItemSelectedImm(object param)
        {
            int id;
            try
            {
                id = (int)param;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return;
            }

            if (id.Equals(CurHeroSkinId))
            {
                if (highLight)
                {
                    highLight.IsSelected = true;
                }
                gameObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);

                if (centerOnClick)
                {
                    centerOnClick.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                RequestSelectSkin(this.CurHeroSkinId);
            }
        }





        void _OnOwnStateChanged(bool cur, bool last)
        {
        }

        void UpdatePriceInfo()
        {
            if (priceDisplay)
            {
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.HEROSKIN, this.CurHeroSkinId);
            }
        }

        #endregion
        static void RequestSelectSkin(int skinID)
        {
            // Online, an unowned skin is not requested; offline, the ownership check is skipped.
            // For example, online with skin 30 unowned, the method returns before any request.
            if (selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager.GetInstance().OffLine==false && UserItemOwnStateMgr.GetInstance().GetItemOwnState(StoreItem.BelongingType.HEROSKIN, skinID) == false)
            {
                return;
            }

            // Outside MultipleChallenge the choice goes out as a UI logic event; in
            // MultipleChallenge it is only written to the first slot of the local selected-skin
            // list.
            if (CombatDataRemoteManager.GetInstance().comBatModel != CombatModel.MultipleChallenge)
            {
                //发请求
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.e_On_Hero_SetSkin,skinID);
            }
            else
            {
                UserData.GetInstance().selectedheroListskin[0] = skinID;
            }
        }
    }

    /// <summary>
    /// 皇家皮肤选择
    /// </summary>
    public class HeroSkinSelection
    {
        public static void SelectItem(int skinId)
        {
            // Stores the ID, then raises it boxed as int, which is exactly the type the item
            // handlers unbox.
            curSelectSkinID = skinId;
            UIEventManager.Instance.RaiseEvent(NormalEvent.SelectHero_SelectSkin, curSelectSkinID);
        }

        public static void SelectItemImm(int skinId)
        {
            curSelectSkinID = skinId;
            UIEventManager.Instance.RaiseEvent(NormalEvent.SelectHero_SelectSkinImm, curSelectSkinID);
        }

        /// <summary>
        /// Shared static selection: -1 before any selection and after Clear. Clear raises no event,
        /// so item highlights stay as they are.
        /// </summary>
        static int curSelectSkinID = -1;
        public static int CurSelectSkinID
        {
            get { return curSelectSkinID; }
        }
        public static void Clear()
        {
            curSelectSkinID = -1;
        }
    }
}
