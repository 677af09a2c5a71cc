/*
 * Shows one hero entry of the presell list. ShowItemInfo stores a StoreItem and checks whether the
 * hero is owned permanently. It then fills the portrait and name, a countdown, a price, and either
 * a state label or a buy button, chosen by sell type, ownership and purchase count. A null item
 * clears the cell instead. Update refreshes the countdown text about once per second while an item
 * is set. The price component is looked up one frame after Awake: a price requested before then is
 * skipped and applied when that delayed step ends. The buy button switches the game to the store
 * with this hero selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;
using selneRo.DataManager;
using selneRo.DataManager.UI;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

public class PresellItem : MonoBehaviour {
    
    
    //data
    const float REFRESH_INTERVAL = 1f; 
    
    // UI
    private UITexture mHeroTex;
    private UILabel mNameLb;
    private GameObject mPresellTimeTag;
    private UILabel mTimeLb;
    private GameObject mPrice;
    private UILabel mStateALb;
    private GameObject mBuyBtn;
    private UILabel mBuyBtnNameLb;
    private GameObject mStateTag;
    private UILabel mStateBLb;
    private GameObject mPriceTag;
    private ManyPriceDisplay mPriceDisplay;
    
    // Data
    private bool mInitFinish = false;
    /// <summary>
    /// Item currently displayed. It stays null until ShowItemInfo gets a non-null item, and Update
    /// and the setters do nothing while it is null.
    /// </summary>
    private StoreItem mStore;
    private float mCurWaitTime = 0f;
    /// <summary>
    /// True when TimeLimitItemMgr reports the hero as a permanent item. Owned heroes get no
    /// countdown, no price and no buy button.
    /// </summary>
    private bool mIsOwn = false;
    /// <summary>
    /// Deadline read by the countdown; only SetTime assigns it, when it turns the time tag on.
    /// </summary>
    private DateTime mEndTime = new DateTime();

    /// <summary>
    /// init
    /// </summary>
    void  Awake()
    {
        XDataPresellItem XDataPresell = gameObject.GetComponent<XDataPresellItem>();
        if (XDataPresell != null)
        {
            enabled = XDataPresell.enabled;
            mHeroTex = XDataPresell.heroTex;
            mNameLb = XDataPresell.name;
            mPresellTimeTag = XDataPresell.presellTimeTag;
            mTimeLb = XDataPresell.time;
            mPrice = XDataPresell.price;
            mStateALb = XDataPresell.stateA;
            mBuyBtn = XDataPresell.buyBtn;
            mBuyBtnNameLb = XDataPresell.buyBtnName;
            mStateTag = XDataPresell.stateTag;
            mStateBLb = XDataPresell.stateB;
            mPriceTag = XDataPresell.priceTag;
        }
        
        if(gameObject.activeSelf)
        {
            // The coroutine starts only on an active object. When the object is inactive at Awake,
            // mPriceDisplay stays unset and SetPrice shows no price.
            StartCoroutine("DelayInit");
        }
        
        if (mBuyBtn != null)
        {
            UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;
        }
    }
    
    private IEnumerator DelayInit()
    {
        // Waits until the end of the current frame before looking up ManyPriceDisplay.
        yield return new WaitForEndOfFrame();
        if (mPrice != null)
        {
            mPriceDisplay = mPrice.GetComponent<ManyPriceDisplay>();
        }
        
        mInitFinish = true;
        // Re-applies the price in case ShowItemInfo ran before the display component was found.
        SetPrice();
    }
    
    public void ShowItemInfo(StoreItem info)
    {
        if (info == null)
        {
            ResetState();
            return;
        }
        
        mStore = info;
        // Re-enables the price object that ResetState hides.
        UITools.SetActive(mPrice, true);
        
        // Computed before the setters because SetTime, SetPrice and SetState all branch on it.
        mIsOwn = TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(mStore.Beloning, mStore.ItemID);
        SetInfo();
        SetTime();
        SetPrice();
        SetState();
    }
    
    void Update()
    {
        if (mStore == null)
        {
            return;
        }
        
        // Frame time accumulates until it exceeds one second; the reset to zero drops the
        // overshoot, so 1.02 s restarts the count at 0.
        mCurWaitTime += Time.deltaTime;
        if (mCurWaitTime > REFRESH_INTERVAL)
        {
            mCurWaitTime = 0f;
            UpdateTimeDisplay();
        }
    }
    
    private void SetInfo()
    {
        if (mStore == null)
        {
            return;
        }
        
        DynamicCharactorData heroData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(mStore.ItemID);
        if (heroData == null)
        {
            // With no hero data, the portrait and name keep whatever they showed before.
            return;
        }
        
        BaseAward.SetHeroDefaultSkin(mHeroTex, mStore.ItemID);
        
        if (mNameLb != null)
        {
            mNameLb.text = UITools.CheckLanguageString(mNameLb, heroData.Name);
        }
    }
    
    /// <summary>
    /// 设置预售时间
    /// </summary>
    private void SetTime()
    {
        // Hidden first so every case that matches no branch leaves it off.
        UITools.SetActive(mPresellTimeTag, false);
        if (mStore != null)
        {
            // A presell item shows its presell end time only while unowned and never bought. A
            // recommend-discount item shows its EndTime while unowned, whatever the purchase
            // count.
            if (mStore.SellsType == StoreItem.SellType.PRESELL && !mIsOwn && GameStoreStrategy.BuyCount(mStore.ID) == 0)
            {
                UITools.SetActive(mPresellTimeTag, true);
                mEndTime = mStore.presellEndTime;
            }
            else if (mStore.SellsType == StoreItem.SellType.RECOMMEND_DISCOUNT && !mIsOwn)
            {
                UITools.SetActive(mPresellTimeTag, true);
                mEndTime = mStore.EndTime;
            }
        }
    }
    
    private void UpdateTimeDisplay()
    {
        if (mPresellTimeTag.activeSelf)
        {
            // Text only changes while the time tag is visible, so a hidden countdown keeps its
            // last text.
            mTimeLb.text = StoreHelper.GetBuyRemainTimeString(mEndTime);
        }
    }
    
    /// <summary>
    /// 设置价格
    /// </summary>
    private void SetPrice()
    {
        UITools.SetActive(mPriceTag, false);
        if (mStore != null && mPriceDisplay != null)
        {
            //预售期内  显示预售价格
            if (mStore.SellsType == StoreItem.SellType.PRESELL && !mIsOwn && GameStoreStrategy.BuyCount(mStore.ID) == 0)
            {
                UITools.SetActive(mPriceTag, true);
                mPriceDisplay.ShowPrice(BasePriceType.DIAMOND, mStore.Price_3);
            }
            //现价
            else if (mStore.SellsType == StoreItem.SellType.LIMITED)
            {
            }
            //限时优惠 
            else if (mStore.SellsType == StoreItem.SellType.RECOMMEND_DISCOUNT)
            {
                if (!mIsOwn)
                {
                    UITools.SetActive(mPriceTag, true);
                    // Before any purchase Price_1 is shown. After a purchase, GetDiscountPrice_1
                    // is shown with Price_1 passed as an extra value.
                    if (GameStoreStrategy.BuyCount(mStore.ID) == 0)
                    {
                        mPriceDisplay.ShowPrice(BasePriceType.DIAMOND, mStore.Price_1);
                    }
                    else
                    {
                        mPriceDisplay.ShowPrice(BasePriceType.DIAMOND, mStore.GetDiscountPrice_1(), new int[] { mStore.Price_1 });
                    }
                }
            }
        }
    }
    
    private void SetState()
    {
        if(mStateALb)
        {
            // Label A is cleared and the button and state tag are hidden first. Each branch below
            // turns on at most one of the two.
            mStateALb.text = string.Empty;
        }
        UITools.SetActive(mBuyBtn, false);
        UITools.SetActive(mStateTag, false);

        if (mStore != null)
        {
            // Ownership is checked first and overrides sell type and purchase count.
            if (mIsOwn)
            {
                UITools.SetActive(mStateTag, true);
                if(mStateALb)
                {
                    mStateALb.text = UIStringHelper.GetUIStringInfo(104);
                }
                if(mStateBLb)
                {
                    mStateBLb.text = UIStringHelper.GetUIStringInfo(104);
                }
            }
            else
            {
                //预售期内
                if (mStore.SellsType == StoreItem.SellType.PRESELL || mStore.SellsType == StoreItem.SellType.LIMITED)
                {
                    // An earlier purchase of a presell or limited item wins over the two
                    // not-bought cases below, which are then told apart by sell type.
                    if (GameStoreStrategy.BuyCount(mStore.ID) > 0)
                    {
                        UITools.SetActive(mStateTag, true);
                        if(mStateALb)
                        {
                            mStateALb.text = UIStringHelper.GetUIStringInfo(1314);
                        }
                        if(mStateBLb)
                        {
                            mStateBLb.text = UIStringHelper.GetUIStringInfo(1314);
                        }
                    }
                    else if (mStore.SellsType == StoreItem.SellType.LIMITED && GameStoreStrategy.BuyCount(mStore.ID) == 0)
                    {
                        UITools.SetActive(mStateTag, true);
                        if(mStateALb)
                        {
                            mStateALb.text = UIStringHelper.GetUIStringInfo(335);
                        }
                        if(mStateBLb)
                        {
                            mStateBLb.text = UIStringHelper.GetUIStringInfo(335);
                        }
                    }
                    else if (mStore.SellsType == StoreItem.SellType.PRESELL && GameStoreStrategy.BuyCount(mStore.ID) == 0)
                    {
                        UITools.SetActive(mBuyBtn, true);
                        if(mBuyBtnNameLb)
                        {
                            mBuyBtnNameLb.text = UIStringHelper.GetUIStringInfo(1320);
                        }
                    }
                }
                else if (mStore.SellsType == StoreItem.SellType.RECOMMEND_DISCOUNT)
                {
                    // While unowned, a discount item always gets the buy button, whatever the
                    // purchase count.
                    UITools.SetActive(mBuyBtn, true);
                    if(mBuyBtnNameLb)
                    {
                        mBuyBtnNameLb.text = UIStringHelper.GetUIStringInfo(806);
                    }
                }
            }
        }
    }
    
    private void ResetState()
    {
        if(mHeroTex)
        {
            mHeroTex.mainTexture = null;
        }
        
        if(mNameLb)
        {
            mNameLb.text = string.Empty;
        }
        
        UITools.SetActive(mPresellTimeTag, false);
        
        // Hides the whole price object, while SetPrice only toggles mPriceTag. mPrice is
        // re-enabled by ShowItemInfo when a later item is shown.
        UITools.SetActive(mPrice, false);
        
        if(mStateALb)
        {
            mStateALb.text = string.Empty;
        }

        UITools.SetActive(mBuyBtn, false);
        
        UITools.SetActive(mStateTag, false);
    }
    
    private void OnClickBuy(GameObject go)
    {
        if (mStore == null)
        {
            return;
        }
        
        //预售
        if (mStore.SellsType == StoreItem.SellType.PRESELL && GameStoreStrategy.BuyCount(mStore.ID) == 0)
        {
        }
        //限时优惠
        else if (mStore.SellsType == StoreItem.SellType.RECOMMEND_DISCOUNT)
        {
        }
        else
        {
            // Only an unbought presell item or a discount item gets past this point; the empty
            // branches exist only to select those cases.
            return;
        }

        // The store's opening tab and the default-skin index are set before ChangeState is called.
        TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.HERO;
        HeroAvatarView.discountSkinIndex = UITools.GetSkinIndex(TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(mStore.ItemID));
        StoreMenuPanel.StoreItemInfo(mStore.ItemID);
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.STORE);
    }
}
