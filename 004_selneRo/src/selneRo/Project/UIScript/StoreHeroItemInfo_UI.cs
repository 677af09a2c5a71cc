/*
 * Drives one hero entry in the store list. Awake copies widget references from an
 * XDataStoreHeroItemInfo_UI on the same object when one exists, hooks up the buy button, and
 * caches the size adjusters and the ownership-properties component. UpdateItemInfo resolves the
 * hero ID from CurStoreItem or from the passed data. It then sets the in-discount and presell
 * tags, the name, the half-body picture (through a load callback) and the rarity and star
 * textures, and forwards the item to other components through SendMessage. UpdateOwnState then
 * covers permanent ownership: the gray picture, the tags, the trial countdown, the hot-recommend
 * frame and the price.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using selneRo.GameLogic;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.GameStrategy;
using selneRo.DataManager;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.UIDataManager;
using evvaRa;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using evvaRa.Charactor;
using selneRo.GameLogic.Others.TalentSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.Store;

namespace selneRo.Project.UIScript
{
    public class StoreHeroItemInfo_UI : StoreItem_UI
    {
        public UILabel lbHeroName;

        public UITexture texHeroHalfBody;

        public GameObject objBlueMask;

        public GameObject objBuyButton;

        public GameObject objOwnedMark;

        /// <summary>
        /// Rebuilt from false on every SetInDiscountTag call, and true when any related skin,
        /// weapon or the hero's own item is discounted inside its window.
        /// </summary>
        bool showInDiscountTag;

        public UITexture texHeroRareLevel;

        public UITexture texHeroStarLevel;

        public GameObject objTryDownTag;

        public GameObject objTryUpTag;

        public GameObject objInsideDiscountTag;

        public GameObject objNormalHeroRoot;

        /// <summary>The price display's logic, which its object's placeholder binds as that object wakes (after this Awake).</summary>
        public StoreItemPriceInfo priceDisplay { get { return mPriceDisplayObj == null ? null : mPriceDisplayObj.GetComponent<StoreItemPriceInfo>(); } }
        /// <summary>
        /// Holds the object rather than the component, so the property above looks up the component
        /// on each access and finds it once it has been bound.
        /// </summary>
        private GameObject mPriceDisplayObj;

        private StoreItem mStoreItem;

        private GameObject mPresellTag;

        private GameObject mPresellLimitTimeTag;

        /// <summary>
        /// Size adjusters that are re-run after the rarity and star textures are swapped, because
        /// the new textures can differ in size.
        /// </summary>
        private UIWidgetSize mLvSize;

        private UIWidgetSize mStarSize;

        //英雄拥有属性
        private GameObject mHeroOwnPropObj;
        /// <summary>
        /// Found by InitComponent under a fixed child path. When that path is missing, it stays
        /// null and SetOwnProp does nothing.
        /// </summary>
        private XDataStoreHeroOwnProp xHeroOwnProp;


        protected override void Awake()
        {
            XDataStoreHeroItemInfo_UI xComponent = GetComponent<XDataStoreHeroItemInfo_UI>();
            if (xComponent != null)
            {
                enabled = xComponent.enabled;
                lbHeroName = xComponent.lbHeroName;
                texHeroHalfBody = xComponent.texHeroHalfBody;
                objBlueMask = xComponent.objBlueMask;
                objBuyButton = xComponent.objBuyButton;
                objOwnedMark = xComponent.objOwnedMark;
                objDiscountTag = xComponent.objDiscountTag;
                objNewTag = xComponent.objNewTag;
                objTimeTag = xComponent.objTimeTag;
                objInsideDiscountTag = xComponent.objInsideDiscountTag;
                mPresellTag = xComponent.presellTag;
                mPresellLimitTimeTag = xComponent.presellLimitTimeTag;
                moveInAnim = xComponent.moveInAnim;
                texHeroRareLevel = xComponent.texHeroRareLevel;
                texHeroStarLevel = xComponent.texHeroStarLevel;

                objNormalHeroRoot = xComponent.objNormalHeroRoot;

                objTryDownTag = xComponent.objTryDownTag;
                objTryUpTag = xComponent.objTryUpTag;

                // The XData component's priceDisplay must be set, because its gameObject is read
                // without a check.
                mPriceDisplayObj = xComponent.priceDisplay.gameObject;
            }
            // The copy runs before base.Awake, so the copied tag and animation fields are already
            // set when the base Awake runs.
            base.Awake();
            if ((bool)objBuyButton)
            {
                UIEventListener.Get(objBuyButton).onClick = OnClickBuy;
            }
            if (texHeroRareLevel != null)
            {
                mLvSize = texHeroRareLevel.GetComponent<UIWidgetSize>();
            }
            if (texHeroStarLevel != null)
            {
                mStarSize = texHeroStarLevel.GetComponent<UIWidgetSize>();
            }

            InitComponent();
        }

        protected override void OnDestroy()
        {
            // Clearing texHeroHalfBody makes a picture callback that arrives after destruction
            // fail its null check and skip the assignment.
            texHeroHalfBody = null;
            texHeroRareLevel = null;
            texHeroStarLevel = null;
            base.OnDestroy();
        }

        public override string GetItemType()
        {
            return "StoreHeroItem";
        }

        private void InitComponent()
        {
            Transform transform = base.transform;

            mHeroOwnPropObj = UITools.GetUIGameObject(transform, "Animation/NormalHeroRoot/PriceInfo/Amount");
            if (mHeroOwnPropObj)
            {
                xHeroOwnProp = mHeroOwnPropObj.GetComponent<XDataStoreHeroOwnProp>();
            }
        }
        /// <summary>
        /// Prefers CurStoreItem's ItemID and falls back to mStoreItem. It returns without opening
        /// StoreAvatarPanel when neither is set.
        /// </summary>
        private void OnClick()
        {
            int heroID;
            if (CurStoreItem == null)
            {
                if (mStoreItem == null)
                {
                    return;
                }
                else {
                    heroID = mStoreItem.ItemID;
                }
            }
            else {
                heroID = CurStoreItem.ItemID;
            }
            StoreAvatarPanel storeAvatarPanel = PlayerUIManager.UIManager.Instance.GetPanel<StoreAvatarPanel>(UIPrefabManager.UIDefine["StoreAvatarPanel"], true);
            storeAvatarPanel.Show(heroID);
        }

        private void OnClickBuy(GameObject go)
        {
            if (CurStoreItem != null)
            {
                StoreMenuPanel.CallBuyItemPanel(CurStoreItem.Beloning, CurStoreItem.ItemID, CurStoreItem.ID);
            }
        }

        public override void UpdateItemInfo(object data)
        {
            base.UpdateItemInfo(data);
            int heroID;
            // When CurStoreItem is null, data must be a StoreItem, because mStoreItem.ItemID is
            // read without a check. Otherwise mStoreItem mirrors CurStoreItem.
            if (CurStoreItem == null)
            {
                mStoreItem = (data as StoreItem);
                heroID = mStoreItem.ItemID;
            }
            else {
                heroID = CurStoreItem.ItemID;
                mStoreItem = CurStoreItem;
            }

            // mStoreItem is assigned above first because SetInDiscountTag reads the hero's own
            // sell type and time window from it.
            SetInDiscountTag(heroID);
            SetPresell();



            DynamicCharactorData data2 = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroID);
            if (data2 == null)
            {
                Debug.LogError("StorePanel: Can not find HeroID : " + heroID);
                return;
            }
            if (lbHeroName != null)
            {
                lbHeroName.text = UITools.CheckLanguageString(lbHeroName, data2.Name);
            }

            // The callback may run later. It applies the texture only if the entry still shows the
            // same hero, so a slow load cannot overwrite a picture after the entry has been reused
            // for another hero.
            HeroPictureManager.Instance.GetHeroSkinStore_HeroID(data2.RoleID,
            delegate(Texture2D tex)
            {
                if (texHeroHalfBody != null && null != mStoreItem && mStoreItem.ItemID == heroID)
                {
                    texHeroHalfBody.mainTexture = tex;
                }
            });
            if ((bool)texHeroRareLevel)
            {
                // This uses mStoreItem, so it also works on the path where CurStoreItem is null.
                texHeroRareLevel.mainTexture = TextureResMgr.Instance.GetStoreRareLevelTex(RareLevelTextureType.Hero_RareLevel, mStoreItem.RareLevel);
            }
            if (mLvSize != null)
            {
                mLvSize.AdjustSize();
            }
            // When no star texture exists for this level, the widget is disabled rather than left
            // showing an empty or old texture.
            int starLevel = TSingleton<TalentSystem>.GetInstance().GetHeroStarLevel(heroID);
            if ((bool)texHeroStarLevel)
            {
                texHeroStarLevel.mainTexture = TextureResMgr.Instance.GetStoreHeroStarTex(starLevel);
                if(texHeroStarLevel.mainTexture == null)
                {
                    texHeroStarLevel.enabled = false;
                }
                else
                {
                    texHeroStarLevel.enabled = true;
                }
            }
            if (mStarSize != null)
            {
                mStarSize.AdjustSize();
            }
            // Passes CurStoreItem, which can be null here, to any component on this object that
            // has UpdateItemData. DontRequireReceiver keeps the call silent when none does.
            gameObject.SendMessage("UpdateItemData", CurStoreItem, SendMessageOptions.DontRequireReceiver);
        }

        protected override void UpdateOwnState()
        {
            if (CurStoreItem == null)
            {
                return;
            }
            int itemID = CurStoreItem.ItemID;
            // flag is true when the hero is permanently owned. In that case the picture is shown
            // in full color and every sale, new, time and trial tag is hidden.
            bool flag = TimeLimitItemMgr.GetInstance().IsPermanentItem(StoreItem.BelongingType.ROLE, CurStoreItem.ItemID);
            if (flag)
            {
                if (texHeroHalfBody) { texHeroHalfBody.Gray = false; }
                if (objBlueMask) { objBlueMask.SetActive(false); }
                if (objDiscountTag != null) { objDiscountTag.SetActive(false); }
                if (objNewTag != null) { objNewTag.SetActive(false); }
                if (objTimeTag != null) { objTimeTag.SetActive(false); }
                if (objTryUpTag != null) { objTryUpTag.SetActive(false); }
                if (objTryDownTag != null) { objTryDownTag.SetActive(false); }
                if (objInsideDiscountTag != null) { objInsideDiscountTag.SetActive(false); }
            }
            else {
                // A hero that is not owned is drawn gray. The blue mask appears only for RareLevel
                // 5.
                if (texHeroHalfBody) { texHeroHalfBody.Gray = true; }

                //左下角新需求，如果是传说剪影，右侧蓝色更新显示这个蓝色蒙层，普通就隐藏这个蒙层

                if (CurStoreItem.RareLevel == 5
                    && objBlueMask)
                {
                    objBlueMask.SetActive(true);
                }
                else {
                    if (objBlueMask) { objBlueMask.SetActive(false); }
                }
                // A non-empty string means the hero is held for a limited time. Which trial tag
                // shows it depends on the sell type.
                string RemainTimeString = TimeLimitItemMgr.GetInstance().GetRemainTimeString(StoreItem.BelongingType.ROLE, CurStoreItem.ItemID);

                if (RemainTimeString != string.Empty)
                {
                    // Because && binds tighter than ||, the current-time check applies only to
                    // LimitDiscount. Limite and TimeLimited choose the upper tag at any time,
                    // while LimitDiscount outside its window falls to the lower tag.
                    if (CurStoreItem.SellsType == StoreItem.SellType.LimitDiscount && GameLogic.Helper.TimeHelper.IsInTime(ServerTime.CurServerTime, CurStoreItem.BeginTime, CurStoreItem.EndTime) || CurStoreItem.SellsType == StoreItem.SellType.Limite
                            || CurStoreItem.SellsType == StoreItem.SellType.TimeLimited)
                    {
                        if (objTryUpTag != null) { objTryUpTag.SetActive(true); }
                        if (objTryDownTag != null) { objTryDownTag.SetActive(false); }
                        // objTryUpTag and its Label child must exist, because this line has no
                        // null check. The same holds for objTryDownTag in the branch below.
                        objTryUpTag.transform.Find("Label").GetComponent<UILabel>().text = RemainTimeString;
                    }
                    else
                    {
                        if (objTryUpTag != null) { objTryUpTag.SetActive(false); }
                        if (objTryDownTag != null) { objTryDownTag.SetActive(true); }
                        objTryDownTag.transform.Find("Label").GetComponent<UILabel>().text = RemainTimeString;
                    }
                }
                else {
                    if (objTryUpTag != null) { objTryUpTag.SetActive(false); }
                    if (objTryDownTag != null) { objTryDownTag.SetActive(false); }
                }

            }
            // The full ownership flag is forwarded so the properties widget can match this state.
            SetOwnProp(itemID, flag);

            bool _InHotRecommend = TSingleton<GameLogic.GameHallLogic.StoreLogic>.GetInstance().storeHeroPage.storeSpecialHero.IsSpecialHero(CurStoreItem.ItemID);
            bool _HasBegin = GameLogic.GameHallLogic.StoreHelper.HasExpire(CurStoreItem.BeginTime);
            bool _HasEnd = GameLogic.GameHallLogic.StoreHelper.HasExpire(CurStoreItem.EndTime);
            // The Frame and Light children of objNormalHeroRoot are lit only for a special hero
            // whose window has begun and not ended. Both children must exist under
            // objNormalHeroRoot.
            if (_InHotRecommend && _HasBegin != false && !_HasEnd)
            {
                objNormalHeroRoot.transform.Find("Frame").gameObject.SetActive(true);
                objNormalHeroRoot.transform.Find("Light").gameObject.SetActive(true);
            }
            else {
                objNormalHeroRoot.transform.Find("Frame").gameObject.SetActive(false);
                objNormalHeroRoot.transform.Find("Light").gameObject.SetActive(false);
            }

            if ((bool)priceDisplay)
            {
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.ROLE, itemID);
            }
        }

        private void SetInDiscountTag(int heroID)
        {
            // The tag is cleared first, so it ends up shown only if this pass sets the flag.
            showInDiscountTag = false;
            if (objInsideDiscountTag != null)
            {
                objInsideDiscountTag.SetActive(false);
            }
            List<HeroSkinsData> heroSkinList = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(heroID);
            // Each later entry can override earlier ones. With skins [A discounted, B permanent]
            // the flag ends false, but with [B permanent, A discounted] it ends true.
            // GetHeroSkinList must return a list, because Count is read without a check.
            for (int i = 0; i < heroSkinList.Count; i++)
            {
                StoreItem skinStoreItem = GetSkinStoreItem(heroSkinList[i].ID);
                if (skinStoreItem != null
                    && (skinStoreItem.SellsType == StoreItem.SellType.LimitDiscount || skinStoreItem.SellsType == StoreItem.SellType.RandomDiscount || skinStoreItem.SellsType == StoreItem.SellType.Discount))
                {
                    var time_over = GameLogic.GameHallLogic.StoreHelper.HasExpire(skinStoreItem.EndTime);
                    var time_start = GameLogic.GameHallLogic.StoreHelper.HasExpire(skinStoreItem.BeginTime);
                    if (time_start && !time_over)
                    {
                        showInDiscountTag = true;
                    }
                }


                //如果是永久的就不需要了
                bool flag = TimeLimitItemMgr.GetInstance().IsPermanentItem(StoreItem.BelongingType.ROLE, heroSkinList[i].ID);
                if (flag)
                {
                    showInDiscountTag = false;
                }
            }

            //新需求显示自己身上穿戴武器的打折信息
            int[] weaponsByHeroID = selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponsByHeroID(heroID);
            if (weaponsByHeroID != null)
            {
                // Weapons follow the same rule as skins. A weapon checked later can set the flag
                // or clear it again.
                for (int i = 0; i < weaponsByHeroID.Length; i++)
                {
                    StoreItem storeItem = GetWeaponStoreItem(weaponsByHeroID[i]);
                    if (storeItem != null
                        && (storeItem.SellsType == StoreItem.SellType.LimitDiscount || storeItem.SellsType == StoreItem.SellType.RandomDiscount || storeItem.SellsType == StoreItem.SellType.Discount))
                    {
                        var time_over = GameLogic.GameHallLogic.StoreHelper.HasExpire(storeItem.EndTime);
                        var time_start = GameLogic.GameHallLogic.StoreHelper.HasExpire(storeItem.BeginTime);
                        if (time_start && !time_over)
                        {
                            showInDiscountTag = true;
                        }
                    }


                    //如果是永久的就不需要了
                    bool flag = TimeLimitItemMgr.GetInstance().IsPermanentItem(StoreItem.BelongingType.ROLE, weaponsByHeroID[i]);
                    if (flag)
                    {
                        showInDiscountTag = false;
                    }
                }
            }

            // The hero's own discount is checked last, so when it applies, nothing before it can
            // clear the flag.
            if (mStoreItem != null)
            {
                if (mStoreItem.SellsType == StoreItem.SellType.LimitDiscount || mStoreItem.SellsType == StoreItem.SellType.RandomDiscount || mStoreItem.SellsType == StoreItem.SellType.Discount)
                {
                    var time_over = GameLogic.GameHallLogic.StoreHelper.HasExpire(mStoreItem.EndTime);
                    var time_start = GameLogic.GameHallLogic.StoreHelper.HasExpire(mStoreItem.BeginTime);
                    if (time_start && !time_over)
                    {
                        showInDiscountTag = true;
                    }
                }
            }
            	
            if (showInDiscountTag && objInsideDiscountTag != null)
            {
                objInsideDiscountTag.SetActive(true);
            }
        }

        private void SetPresell()
        {
            // Both tags start hidden. They stay hidden when no item is set or when CheckShowOwned
            // returns true.
            UITools.SetActive(mPresellTag, false);
            UITools.SetActive(mPresellLimitTimeTag, false);

            if (CurStoreItem != null)
            {
                if (GameLogic.GameHallLogic.StoreHelper.CheckShowOwned(CurStoreItem.Beloning, CurStoreItem.ItemID))
                {
                    return;
                }
                // A presell item shows both tags. A BigGift item whose BuyCount is exactly 1 shows
                // only the limit-time tag.
                if (CurStoreItem.SellsType == StoreItem.SellType.Presell)
                {
                    UITools.SetActive(mPresellTag, true);
                    UITools.SetActive(mPresellLimitTimeTag, true);
                }
                else if (CurStoreItem.SellsType == StoreItem.SellType.BigGift
                    && GameStoreStrategy.BuyCount(CurStoreItem.ID) == 1)
                {
                    UITools.SetActive(mPresellLimitTimeTag, true);
                }
            }
        }

        private void SetOwnProp(int heroId, bool bOwnHero)
        {
            if ((bool)xHeroOwnProp)
            {
                xHeroOwnProp.OnUpdate(heroId,bOwnHero);
            }
        }



        /// <summary>
        /// Scans the list from GetItemsWithSequenceSort and returns the first WEAPON entry with
        /// this ID, skipping null slots. It returns null when the list is null or nothing matches.
        /// The scan is linear and runs once per weapon in SetInDiscountTag.
        /// </summary>
        static StoreItem GetWeaponStoreItem(int weaponID)
        {
            StoreItem[] allmystoreItems = TSingleton<GameStoreDataManager>.GetInstance().GetItemsWithSequenceSort();

            if (allmystoreItems == null)
            {
                return null;
            }

            for (int numAllStoreItems = 0; numAllStoreItems < allmystoreItems.Length; numAllStoreItems++)
            {
                if (allmystoreItems[numAllStoreItems] == null)
                {
                    continue;
                }
                if (allmystoreItems[numAllStoreItems].Beloning == StoreItem.BelongingType.WEAPON
                    && allmystoreItems[numAllStoreItems].ItemID == weaponID)
                {
                    return allmystoreItems[numAllStoreItems];
                }
            }
            return null;
        }

        /// <summary>
        /// Same linear scan as GetWeaponStoreItem, but it matches HEROSKIN entries. It runs once
        /// per skin in SetInDiscountTag.
        /// </summary>
        public static StoreItem GetSkinStoreItem(int SkinID)
        {
            StoreItem[] allmystoreItems = TSingleton<GameStoreDataManager>.GetInstance().GetItemsWithSequenceSort();

            if (allmystoreItems == null)
            {
                return null;
            }

            for (int numAllStoreItems = 0; numAllStoreItems < allmystoreItems.Length; numAllStoreItems++)
            {
                if (allmystoreItems[numAllStoreItems] == null)
                {
                    continue;
                }
                if (allmystoreItems[numAllStoreItems].Beloning == StoreItem.BelongingType.HEROSKIN
                    && allmystoreItems[numAllStoreItems].ItemID == SkinID)
                {
                    return allmystoreItems[numAllStoreItems];
                }
            }
            return null;
        }
        public void OnExpire()  //皮肤过期
        {
            // Redraws the entry from CurStoreItem, so all tags and textures are recomputed when an
            // item's time runs out.
            UpdateItemInfo(CurStoreItem);
        }
    }
}
