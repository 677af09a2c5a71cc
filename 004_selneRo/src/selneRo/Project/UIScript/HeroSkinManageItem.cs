/*
 * Shows one hero skin in a store list. UpdateItemInfo receives a HeroSkinsData and records its id,
 * which also looks up the matching store item. It then loads the skin picture asynchronously, sets
 * the rarity texture, tags and price, and forwards the store item to sibling components by
 * SendMessage. A skin whose SkinType is SkinType.right is sold through its hero's HERO store
 * entry; any other skin is sold through its own SKIN entry. The buy button opens the purchase
 * panel, and an item-obtained subscription refreshes the price and tags until OnDestroy removes
 * it.
 */
#define _DEBUG_LOGIC

using System;
using selneRo.DataManager.Stroe;
using selneRo.GameLogic;
using UnityEngine;

using selneRo;
using selneRo.DataManager;
using selneRo.GameLogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using cybeZo;
using PlayerUIManager;

using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.DataManager.HeroSkins;

namespace selneRo.Project.UIScript
{
public class HeroSkinManageItem : TagedStoreItem
{
    public UITexture heroSkinIcon;
    public StoreItemPriceInfo priceDisplay;

    public GameObject objDefaultSkinIcon;
    public UITexture texRareLevel;

    /// <summary>
    /// -1 means no skin has been assigned yet.
    /// </summary>
    private int mCurHeroSkinId = -1;
    public int CurHeroSkinId
    {
        get { return mCurHeroSkinId; }
        // Setting the id also resolves mCurSkinStoreItem. If the id has no skin data, the store
        // item from the previous id is left in place.
        private set
        {
            mCurHeroSkinId = value;
            var skinData = HeroSkinsDataManager.GetInstance().GetDataByID(mCurHeroSkinId);
            if (skinData == null)
                return;
            // For a SkinType.right skin, the store item is the hero's entry looked up by HeroID;
            // otherwise it is the SKIN entry looked up by the skin's own ID.
            if (skinData.SkinType == (int)SkinType.right)
            {
                mCurSkinStoreItem = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HERO, skinData.HeroID);
            }
            else
            {
                mCurSkinStoreItem = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.SKIN, skinData.ID);
            }
        }
    }
    private StoreItem mCurSkinStoreItem;
    private HeroSkinsData mCurSkinData;
    private UIWidgetSize mLvSize;

    private void Awake()
    {
        // When an XDataHeroSkinManageItem sits on the same object, its references and enabled flag
        // are copied onto this component. The price display is taken by GetComponent on the object
        // it references.
        var self = GetComponent<XDataHeroSkinManageItem>();
        if (self != null)
        {
            this.enabled = self.enabled;
            this.heroSkinIcon = self.heroSkinIcon;
            this.objDiscountTag = self.objDiscountTag;
            this.objNewTag = self.objNewTag;
            this.objTimeTag = self.objTimeTag;
            this.priceDisplay = self.priceDisplay.GetComponent<StoreItemPriceInfo>();
            this.objDefaultSkinIcon = self.objDefaultSkinIcon;
            this.texRareLevel = self.texRareLevel;
        }
        // InitButtonEvent needs the child path "PriceInfo/CanBuyRoot/Bg" to exist, because Find
        // returns null and .gameObject is read straight away.
        InitButtonEvent();
        InitEvent();

        // mLvSize is only cached when a rarity texture is assigned, so UpdateItemInfo skips
        // AdjustSize otherwise.
        if (texRareLevel)
        {
            mLvSize = texRareLevel.GetComponent<UIWidgetSize>();
        }
    }

    // 初始化按钮事件
    private void InitButtonEvent()
    {
        Transform trans = transform;
        UIEventListener.Get(trans.Find("PriceInfo/CanBuyRoot/Bg").gameObject).onClick = OnClickBuy;
    }

    // 初始化事件监听
    private void InitEvent()
    {
        // Subscribes to a singleton event. RemoveEvent, called from OnDestroy, detaches it again
        // so the manager does not keep calling a destroyed item.
        UserItemOwnStateMgr.GetInstance().OnAddNewItem += _OnUserObtainNewItem;
    }

    private void RemoveEvent()
    {
        UserItemOwnStateMgr.GetInstance().OnAddNewItem -= _OnUserObtainNewItem;
    }

    private void OnDestroy()
    {
        RemoveEvent();
    }

    #region 重载接口

    // 获取
    public override string GetItemType()
    {
        return "HeroSkinManageItem";
    }

    /// <summary>
    /// Expects a HeroSkinsData; any other type or null only prints an error and leaves the item
    /// unchanged.
    /// </summary>
    public override void UpdateItemInfo( System.Object data)
    {
        HeroSkinsData info = data as HeroSkinsData;

        if (info == null)
        {
            MonoBehaviour.print("UpdateItemInfo error ");
            return;
        }

        // The id is set first because its setter fills mCurSkinStoreItem, which the tag and
        // SendMessage steps below read.
        CurHeroSkinId = info.ID;
        SetCurSkinData(info);

        if (heroSkinIcon)
        {
            // The old picture is cleared and the default icon shown, so nothing from a previous
            // skin stays visible while the new picture loads.
            heroSkinIcon.mainTexture = null;
        }

        if (objDefaultSkinIcon)
        {
            objDefaultSkinIcon.SetActive(true);
        }

        // The requested id is held in a local so the callback can compare it with whatever
        // CurHeroSkinId holds when the picture arrives.
        int requestedSkinId = CurHeroSkinId;
        HeroPictureManager.Instance.GetHeroSkinPicture(requestedSkinId, (tex) =>
        {
            // A result for a skin this item no longer shows is ignored.
            if (requestedSkinId != CurHeroSkinId)
                return;
            // A null texture leaves the default icon showing.
            if (null == tex)
                return;
            if (objDefaultSkinIcon)
            {
                objDefaultSkinIcon.SetActive(false);
            }

            if (heroSkinIcon)
            {
                heroSkinIcon.mainTexture = tex;
            }
        });

        // 设置稀有度
        HMHeroDisplayInfo heroInfo = HeroManagePageMgr.GetInstance().GetHeroDisplayInfo(info.HeroID);
        // Rarity comes from the hero's display info. If the hero is not found, the rarity texture
        // keeps its previous value.
        if (heroInfo != null)
        {
            if (texRareLevel)
            {
                texRareLevel.mainTexture = TextureResMgr.Instance.GetStoreRareLevelTex(RareLevelTextureType.Store, heroInfo.rareLevel);
            }
            if (this.mLvSize != null)
            {
                this.mLvSize.AdjustSize();
            }

        }
        if (mCurSkinStoreItem != null)
            ShowStoreItemTag(StoreItem.BelongingType.SKIN, CurHeroSkinId, mCurSkinStoreItem);
        UpdatePriceInfo();

        // DontRequireReceiver means no error is raised when no component on this object has an
        // UpdateItemData method.
        if (null != mCurSkinStoreItem)
            this.gameObject.SendMessage("UpdateItemData", mCurSkinStoreItem, SendMessageOptions.DontRequireReceiver);
    }

    private void SetCurSkinData(HeroSkinsData newSkinData)
    {
        // A null argument keeps the previous data, so OnExpire still has something to replay.
        if (newSkinData == null)
            return;

        mCurSkinData = newSkinData;
    }
    #endregion

    #region 按钮事件

    /// <summary>
    /// Looks the store item up again at click time, using the same SkinType rule as the
    /// CurHeroSkinId setter. Nothing happens when the skin data or the store item is missing.
    /// </summary>
    private void OnClickBuy(GameObject go)
    {
        var skinData = HeroSkinsDataManager.GetInstance().GetDataByID(CurHeroSkinId);
        if (skinData == null)
            return;
        StoreItem item = null;
        if (skinData.SkinType == (int)SkinType.right)
        {
            item = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HERO, skinData.HeroID);
        }
        else
        {
            item = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.SKIN, skinData.ID);
        }

        if (item != null)
            StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);
    }
    #endregion
    #region EventListener

    private void _OnUserObtainNewItem(StoreItem.BelongingType itemType, int itemId)
    {
        // Any skin or hero gained refreshes this item, whatever the itemId is.
        if (itemType == StoreItem.BelongingType.SKIN || itemType == StoreItem.BelongingType.HERO)
        {
            UpdatePriceInfo();
            if (mCurSkinStoreItem != null)
                ShowStoreItemTag(StoreItem.BelongingType.SKIN, CurHeroSkinId, mCurSkinStoreItem);
        }
    }

    #endregion
    /// <summary>
    /// 单独刷新这个按钮的信息
    /// </summary>
    private void UpdatePriceInfo()
    {
        if (priceDisplay)
        {
            // The price is always requested as a SKIN with the skin id.
            priceDisplay.ShowPriceInfo(StoreItem.BelongingType.SKIN, CurHeroSkinId);
        }
    }

    public void OnExpire()
    {
        // Replays the last HeroSkinsData given to UpdateItemInfo. If there was none,
        // UpdateItemInfo receives null and only prints its error.
        UpdateItemInfo(mCurSkinData);
    }
}
}
