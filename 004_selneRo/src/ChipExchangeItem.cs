/*
 * Fills one row of the chip exchange list and reacts to clicks on it. Awake takes widget
 * references from an XDataChipExchangeItem on the same object, finds name labels and frame tags by
 * child path, and hooks the exchange button. ShowItemInfo looks the item up in BattlePropManager
 * and fills weapon, hero or skin text and icons. It also sets the button's look from the item
 * state and rebuilds an award preview under the item root. The exchange button and OnClick only
 * act once ShowItemInfo has stored an item, and the exchange also needs the owning panel, which
 * ShowItemInfo caches.
 */
using UnityEngine;
using UIPrefabManager = selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager;
using System.Collections.Generic;
using PlayerUIManager;
using BattleProp = selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp;
using BattlePropManager = selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager;
using selneRo.GameLogic.GameHallLogic.Chip;
using HeroSkinsDataManager = selneRo.DataManager.HeroSkins.HeroSkinsDataManager;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.DataManager.WeaponData;
using selneRo.Project.UIScript;
using static selneRo.DataManager.UI.UIMenuData;
using selneRo.Project.Assets.Scripts.GameStates;

public class ChipExchangeItem : MonoBehaviour
{
    private GameObject mItemRoot;
    private UITexture mItemHeroTex;
    private UILabel mItemNameLb;

    private GameObject mCanExchangeBtn;
    private UILabel mCannotExchangeLb;

    private UISprite mChipIcon;
    private UILabel mChipCountLb;

    private UIWidget mExchangeBtnWgt;

    private ChipExchangePanel mPanel;
    private UIButtonAnimation mBtnAnim;

    private UILabel mHeroNameLb;
    private GameObject mHeroFrameTag;
    private GameObject mSkinFrameTag;
    private UILabel mSkinNameLb;
    private UILabel mSkinHeroNameLb;

    /// <summary>
    /// Item last passed to ShowItemInfo, read by both click handlers. A null call to ShowItemInfo
    /// does not clear it.
    /// </summary>
    private ChipItemInfo mItemInfo;

    private void Awake()
    {
        XDataChipExchangeItem xdata = GetComponent<XDataChipExchangeItem>();
        if (xdata != null)
        {
            // Copies the enabled flag from the data component, so the data component can switch
            // this behaviour off.
            enabled = xdata.enabled;
            mItemRoot = xdata.itemRoot;
            mItemHeroTex = xdata.itemHero;
            mItemNameLb = xdata.itemName;

            mCanExchangeBtn = xdata.canExchangeBtn;
            mCannotExchangeLb = xdata.cannotExchange;

            mChipIcon = xdata.chipIcon;
            mChipCountLb = xdata.chipCount;
            
        }

        // Without an exchange button there is no widget, animation or click handler, and
        // SetButtonState then only toggles the label.
        if (mCanExchangeBtn)
        {
            mExchangeBtnWgt = mCanExchangeBtn.GetComponent<UIWidget>();
            mBtnAnim = mCanExchangeBtn.GetComponent<UIButtonAnimation>();

            // Assigning with = replaces any handler already on this listener rather than adding
            // one.
            UIEventListener.Get(mCanExchangeBtn).onClick = OnClickExchange;
        }

        
        // Runs after the data references so every field is set before ShowItemInfo can be called.
        Init();
    }

    private void Init()
    {
        Transform itemTrs = this.transform;
        // Paths are relative to this row's own transform.
        mHeroNameLb = UITools.GetUIComponent<UILabel>(itemTrs, "Name_Hero/Name");
        mHeroFrameTag = UITools.GetUIGameObject(itemTrs, "Frame_Hero");
        mSkinFrameTag = UITools.GetUIGameObject(itemTrs, "Frame_Skin");
        mSkinNameLb = UITools.GetUIComponent<UILabel>(itemTrs, "Name_Skin/Name_1");
        mSkinHeroNameLb = UITools.GetUIComponent<UILabel>(itemTrs, "Name_Skin/Name_2");
    }

    public void ShowItemInfo(ChipItemInfo info)
    {
        // Fetched once and cached; OnClickExchange needs its storeInfo key for the exchange
        // request.
        if (mPanel == null)
        {
            mPanel = UIManager.Instance.GetPanelWithType<ChipExchangePanel>();
        }

        // A null item only hides the button and label; names, texture and award preview keep
        // whatever an earlier call set.
        if (info == null)
        {
            UITools.SetActive(mCannotExchangeLb, false);
            UITools.SetActive(mCanExchangeBtn, false);
        }
        else
        {
            mItemInfo = info;
            BattleProp itemData = TSingleton<BattlePropManager>.GetInstance().GetData(info.itemID);
            SetButtonState(info.state);

            if (mChipCountLb)
            {
                mChipCountLb.text = info.chipCount.ToString();
            }

            if (mItemHeroTex)
            {
                // Cleared first because only the weapon branch sets a texture again, so a hero or
                // skin row would otherwise keep an older icon.
                mItemHeroTex.mainTexture = null;
            }

            // When the item is not found, the frames and labels are left untouched, but the award
            // preview and chip icon below are still updated.
            if (itemData != null)
            {
                // Every tag and label is reset before the type branch, so values from an earlier
                // call on this row don't linger.
                UITools.SetActive(mHeroFrameTag, false);
                UITools.SetActive(mSkinFrameTag, false);
                if (mItemNameLb)
                {
                    mItemNameLb.text = string.Empty;
                }
                if (mHeroNameLb)
                {
                    mHeroNameLb.text = string.Empty;
                }
                if (mSkinHeroNameLb)
                {
                    mSkinHeroNameLb.text = string.Empty;
                }
                if (mSkinNameLb)
                {
                    mSkinNameLb.text = string.Empty;
                }

                //武器
                if (itemData.ClassType == PropClassType.PCT_WEAPON)
                {
                    if (mItemNameLb)
                    {
                        // Only the weapon name goes through CheckLanguageString; hero and skin
                        // names are assigned directly.
                        mItemNameLb.text = UITools.CheckLanguageString(mItemNameLb, itemData.Name);
                    }

                    // Shows the first hero able to use the weapon, or hero 0 when the list is
                    // empty.
                    int heroId = GetHeroIDByWeapon(itemData.ID);
                    UITools.SetHeroIcon(mItemHeroTex, heroId);
                }
                //英雄
                else if (itemData.ClassType == PropClassType.PCT_HERO)
                {
                    UITools.SetActive(mHeroFrameTag, true);
                    if (mHeroNameLb)
                    {
                        mHeroNameLb.text = itemData.Name;
                    }
                }
                //皮肤
                else if (itemData.ClassType == PropClassType.PCT_HEROSKIN)
                {
                    UITools.SetActive(mSkinFrameTag, true);
                    // The skin is looked up by the same ID, and its HeroID is then resolved
                    // through BattlePropManager to get the owning hero's name.
                    var skinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(itemData.ID);
                    if (skinData != null)
                    {
                        if (mSkinNameLb)
                        {
                            mSkinNameLb.text = skinData.Name;
                        }

                        int heroId = skinData.HeroID;
                        BattleProp heroData = TSingleton<BattlePropManager>.GetInstance().GetData(heroId);
                        if(heroData != null)
                        {
                            if(mSkinHeroNameLb)
                            {
                                mSkinHeroNameLb.text = heroData.Name;
                            }
                        }
                    }
                }
            }

            // The preview is rebuilt only for item IDs above zero.
            SetItem(info.itemID);
            UITools.SetChipIcon(mChipIcon, info.chipType);
        }
    }

    /// <summary>
    /// Both controls are hidden first, so each state shows at most one of them. HadGet, and any
    /// state not listed, leaves both hidden.
    /// </summary>
    private void SetButtonState(ChipItemInfo.ItemState state)
    {
        UITools.SetActive(mCannotExchangeLb, false);
        UITools.SetActive(mCanExchangeBtn, false);
        switch (state)
        {
            case ChipItemInfo.ItemState.HadGet:
                {
                    break;
                }
            //可兑换
            case ChipItemInfo.ItemState.CanExchange:
                {
                    UITools.SetActive(mCanExchangeBtn, true);
                    if (mBtnAnim != null)
                    {
                        mBtnAnim.enabled = true;
                    }

                    if (mExchangeBtnWgt)
                    {
                        mExchangeBtnWgt.alpha = 1f;
                        // Marks the widget changed so NGUI redraws it at the new alpha.
                        mExchangeBtnWgt.MarkAsChanged();
                    }
                    break;
                }
            //库存不足
            case ChipItemInfo.ItemState.NotInStock:
                {
                    UITools.SetActive(mCannotExchangeLb, true);
                    break;
                }
            //碎片不足
            case ChipItemInfo.ItemState.NotEnoughChip:
                {
                    // The button is still shown, but dimmed to 0.3 alpha and without its
                    // animation. A click on it reaches OnClickExchange, whose state check rejects
                    // anything but CanExchange.
                    UITools.SetActive(mCanExchangeBtn, true);

                    if (mBtnAnim != null)
                    {
                        mBtnAnim.enabled = false;
                    }

                    if (mExchangeBtnWgt)
                    {
                        mExchangeBtnWgt.alpha = 0.3f;
                        mExchangeBtnWgt.MarkAsChanged();
                    }
                    break;
                }
        }
    }

    private void SetItem(int itemId)
    {
        if (itemId > 0)
        {
            // Clearing first keeps exactly one award object under the root.
            ClearItem();
            AddAwardItem(mItemRoot, itemId, 1);
        }
    }

    private void ClearItem()
    {
        if (mItemRoot != null)
            UITools.DestroyImmediateChildren(mItemRoot.transform);
    }

    /// <summary>
    /// Picks the SIZE110 award prefab for the item ID and adds it as a child of the root. It is
    /// activated, filled with the count, given SetShow(false), and put on the root's layer. Nothing
    /// is added when either the prefab or the root is missing.
    /// </summary>
    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        GameObject awardObj = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.SIZE110, itemId);
        if (awardObj != null && root != null)
        {
            GameObject awardItemObj = NGUITools.AddChild(root.gameObject, awardObj);
            if (awardItemObj != null)
            {
                awardItemObj.SetActive(true);
                BaseAward award = awardItemObj.GetComponent<BaseAward>();
                if (award != null)
                {
                    award.ShowItemInfo(itemId, itemCount);
                    award.SetShow(false);
                    award.SetLayer(root.layer);
                }
            }
        }
    }

    private void OnClickExchange(GameObject go)
    {
        // Needs a shown item in CanExchange state and a loaded store; storeInfo stays null until
        // the panel has a store.
        if (mItemInfo != null && mPanel != null && mItemInfo.state == ChipItemInfo.ItemState.CanExchange && mPanel.storeInfo != null)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<ChipExchangeConfirmPanel>(UIPrefabManager.UIDefine["ChipExchangeConfirmPanel"], true).
                Show(mItemInfo,
                    () =>
                    {
                        // The lambda reads mPanel and mItemInfo when the confirm fires, not when
                        // the panel opened, so a ShowItemInfo call in between changes which item
                        // is requested.
                        TSingleton<ChipSystem>.GetInstance().RequestExchange(mPanel.storeInfo.key, mItemInfo.itemID);
                    });
        }
    }

    /// <summary>
    /// Sets up the store to open on the hero tied to this item, then records the chip exchange
    /// state as the return target and switches to the store main state. For a class type not
    /// listed, the store setup is skipped but both state calls still run.
    /// </summary>
    private void OnClick()
    {
        if (mItemInfo != null)
        {
            BattleProp itemData = TSingleton<BattlePropManager>.GetInstance().GetData(mItemInfo.itemID);
            if (itemData != null)
            {
                switch (itemData.ClassType)
                {
                    case PropClassType.PCT_HERO:
                        {
                            TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = StoreItemType.ST_ITEM_LIST;
                            // For a hero, the index of the hero's default skin is preselected.
                            int heroSkinId = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(mItemInfo.itemID);
                            HeroAvatarView.discountSkinIndex = UITools.GetSkinIndex(heroSkinId);
                            StoreMenuPanel.StoreItemInfo(mItemInfo.itemID);
                            break;
                        }
                    case PropClassType.PCT_HEROSKIN:
                        {
                            TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = StoreItemType.ST_ITEM_LIST;
                            HeroAvatarView.discountSkinIndex = UITools.GetSkinIndex(mItemInfo.itemID);
                            // For a skin, the store opens on the owning hero, or on hero 0 when
                            // the skin data is missing.
                            StoreMenuPanel.StoreItemInfo(GetHeroIDBySkin(mItemInfo.itemID));
                            break;
                        }
                    case PropClassType.PCT_WEAPON:
                        {
                            TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = StoreItemType.ST_ITEM_LIST;
                            int heroId = GetHeroIDByWeapon(mItemInfo.itemID);
                            // The weapon index is taken relative to the first hero that can use
                            // it, the same hero the store opens on.
                            HeroAvatarView.discountWeaponIndex = UITools.GetWeaponIndex(heroId, mItemInfo.itemID);
                            StoreMenuPanel.StoreItemInfo(heroId);
                            break;
                        }
                }

                TSingleton<UIJumpStateManager>.GetInstance().SetReturnState(GameState.CS_CHIP_EXCHANGE);
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.CS_STORE_MAIN);
            }
        }
    }

    /// <summary>
    /// Returns the first entry of the hero list, or 0 when the list is null or empty.
    /// </summary>
    private int GetHeroIDByWeapon(int weaponId)
    {
        List<int> heroList = WeaponHelper.GetWeaponCanUseHeroList(weaponId);
        if (heroList != null && heroList.Count > 0)
            return heroList[0];

        return 0;
    }

    /// <summary>
    /// Returns the skin's HeroID, or 0 when the skin is unknown.
    /// </summary>
    public int GetHeroIDBySkin(int skinId)
    {
        var skinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(skinId);
        if (skinData != null)
            return skinData.HeroID;

        return 0;
    }
}
