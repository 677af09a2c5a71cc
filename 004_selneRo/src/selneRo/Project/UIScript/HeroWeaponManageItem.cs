/*
 * Shows one weapon in a store list. UpdateItemInfo takes a boxed int weapon id and sets
 * CurHeroWeaponId, which finds the weapon's store entry. It then loads the model, styles the name
 * from the weapon data, shows tags, and switches between the rebuild button (owned) and the price
 * display (not owned). Clicking the price area publishes the id through HM_WeaponSelection, and
 * each item listening there highlights itself when its own id is chosen. Weapon-info UI events and
 * item-obtained notifications also refresh the item; OnDestroy removes all three subscriptions.
 */
#define _DEBUG_LOGIC 

using System;
using selneRo.DataManager.Stroe;
using selneRo.GameLogic;
using UnityEngine;

using selneRo;
using selneRo.DataManager;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using cybeZo;

using PlayerUIManager;

using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;

namespace selneRo.Project.UIScript
{
/// <summary>
/// 武器商品Item
/// </summary>
public class HeroWeaponManageItem : TagedStoreItem
{
    public UILabel weaponName;

    public UIItemHighLight highLight;
    /// <summary>The price display's logic, which its object's placeholder binds as that object wakes (after this Awake).</summary>
    public StoreItemPriceInfo priceDisplay { get { return mPriceDisplayObj == null ? null : mPriceDisplayObj.GetComponent<StoreItemPriceInfo>(); } }
    /// <summary>
    /// Set only from XData in Awake; while it is null, priceDisplay returns null. The getter calls
    /// GetComponent on every access.
    /// </summary>
    private GameObject mPriceDisplayObj;

    public GameObject objWeaponRebuildButton;

    private Transform mCachedTrans;
    private Transform mWeaponRoot;
    private StoreItem mCurWeaponStoreItem;

    /// <summary>
    /// -1 means no weapon has been assigned yet.
    /// </summary>
    private int mCurHeroWeaponId = -1;
    public int CurHeroWeaponId
    {
        get { return mCurHeroWeaponId; }
        private set
        {
            mCurHeroWeaponId = value;

            // Every new id rescans the store; the result is null when the weapon has no WEAPON
            // entry.
            mCurWeaponStoreItem = GetWeaponStoreItem(mCurHeroWeaponId);
        }
    }
    private void Awake()
    {
        var selfData = GetComponent<XDataHeroWeaponManageItem>();
        if (selfData != null)
        {
            this.enabled = selfData.enabled;
            this.weaponName = selfData.weaponName;
            this.objDiscountTag = selfData.objDiscountTag;
            this.objNewTag = selfData.objNewTag;
            this.objTimeTag = selfData.objTimeTag;
            // The highlight and the price object are taken from the XData references, so both must
            // be assigned there.
            this.highLight = selfData.highLight.gameObject.GetComponent<UIItemHighLight>();
            this.objWeaponRebuildButton = selfData.objWeaponRebuildButton;
            this.mPriceDisplayObj = selfData.priceDisplay.gameObject;
        }

        mCachedTrans = transform;
        // The weapon model is loaded under this child by UpdateItemInfo.
        mWeaponRoot = mCachedTrans.Find("ScaleRoot/Weapon");

        // Both child paths must exist, because Find returns null and .gameObject is read straight
        // away.
        UIEventListener.Get(mCachedTrans.Find("ScaleRoot/PriceInfo/CanBuyRoot/BuyButton").gameObject).onClick = OnClickBuy;
        // Clicking anywhere on the price area selects this item, separately from the buy button
        // inside it.
        UIEventListener.Get(mCachedTrans.Find("ScaleRoot/PriceInfo").gameObject).onClick = SelectItemClick;
        InitEvent();
    }

    #region 初始化
    // 初始化事件监听
    private void InitEvent()
    {
        HM_WeaponSelection.AddSelectionListener(OnWeaponItemSelected);
        // InitEvent runs at the end of Awake, so objWeaponRebuildButton must already be set by
        // then, either in the inspector or from XData.
        UIEventListener.Get(objWeaponRebuildButton).onClick = onClickRebuildButton;
        UILogicManager.GetInstance().AddEventListener(EUILogicEvent.UpdateWeaponInfo, updateItemUI);
        UserItemOwnStateMgr.GetInstance().OnAddNewItem += _OnUserObtainNewItem;
    }

    /// <summary>
    /// Ignores updates for any weapon other than this item's, then reapplies the name style from
    /// fresh weapon data.
    /// </summary>
    private void updateItemUI(object obj)
    {
        var weaponInfo = obj as WeaponUpLvInformation;
        if (weaponInfo.weaponModeId != mCurHeroWeaponId)
            return;
        var weaponData = WeaponeDataManager.GetInstance().GetDataByID(weaponInfo.weaponModeId);

        if (weaponData != null && weaponName != null)
        {
            // Example: AttributeLv 5 gives an Outline effect and 4 gives a Shadow effect. Both use
            // OutLineColor as the effect color.
            if (weaponData.AttributeLv >= 5)
            {
                weaponName.effectStyle = UILabel.Effect.Outline;
                weaponName.effectColor = weaponData.OutLineColor;
            }
            else
            {
                weaponName.effectStyle = UILabel.Effect.Shadow;
                weaponName.effectColor = weaponData.OutLineColor;
            }
            weaponName.color = weaponData.AttributeColor;
            weaponName.text = UITools.CheckLanguageString(weaponName, weaponData.Name);
        }
    }
    private void onClickRebuildButton(GameObject go)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<WeaponRebuildPanel>(UIPrefabManager.UIDefine["WeaponRebuildPanel"], true).Show(CurHeroWeaponId);
    }
    private void RemoveEvent()
    {
        HM_WeaponSelection.RemoveSelectionListener(OnWeaponItemSelected);
        UserItemOwnStateMgr.GetInstance().OnAddNewItem -= _OnUserObtainNewItem;
        UILogicManager.GetInstance().RemoveEventListener(EUILogicEvent.UpdateWeaponInfo, updateItemUI);
    }

    private void OnDestroy()
    {
        RemoveEvent();
    }
    #endregion

    #region 重载接口

    // 获取Item类型
    public override string GetItemType()
    {
        return "HeroWeaponManageItem";
    }

    public override void UpdateItemInfo(System.Object data)
    {
        int weaponId;
        try
        {
            // Unboxing accepts only a boxed int. Null or another boxed type throws, the error is
            // logged, and the item keeps its previous weapon.
            weaponId = (int)data;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return;
        }
        // Set before the tag step so mCurWeaponStoreItem matches the new weapon.
        CurHeroWeaponId = weaponId;

        var weaponData = WeaponeDataManager.GetInstance().GetDataByID(weaponId);
        if (weaponData != null)
        {
            UIWeaponLoader.ShowWeaponModel(mWeaponRoot, weaponData, UIWeaponLoader.UseParam.Param1);
            if (weaponName != null)
            {
                if (weaponData.AttributeLv >= 5)
                {
                    weaponName.effectStyle = UILabel.Effect.Outline;
                    weaponName.effectColor = weaponData.OutLineColor;
                }
                else
                {
                    weaponName.effectStyle = UILabel.Effect.Shadow;
                    weaponName.effectColor = weaponData.OutLineColor;
                }
                weaponName.color = weaponData.AttributeColor;
                weaponName.text = UITools.CheckLanguageString(weaponName, weaponData.Name);
            }
        }
        
        if (mCurWeaponStoreItem != null)
            ShowStoreItemTag(StoreItem.BelongingType.WEAPON, CurHeroWeaponId, mCurWeaponStoreItem);

        // Chooses between the rebuild button and the price display after the name and tags are
        // updated.
        showBuyStatues();
    }


    #endregion
    //是否购买
    private void showBuyStatues()
    {
        // Expects weapon data for CurHeroWeaponId, and a price display, to exist. Owned weapons
        // show the rebuild button; unowned ones show a refreshed price.
        var data = WeaponeDataManager.GetInstance().GetDataByID(CurHeroWeaponId);
        if (data.IsOwn)
        {
            objWeaponRebuildButton.SetActive(true);
            priceDisplay.gameObject.SetActive(false);
        }
        else
        {
            objWeaponRebuildButton.SetActive(false);
            priceDisplay.gameObject.SetActive(true);
            UpdatePriceInfo();
        }
    }

    #region 外部接口

    /// <summary>
    /// Has the same effect as SelectItemClick. NGUI delivers clicks by calling a method named
    /// OnClick, so a click on a collider on this object also selects the weapon.
    /// </summary>
    private void OnClick()
    {
        HM_WeaponSelection.SelectItem(CurHeroWeaponId);
    }

    private void SelectItemClick(GameObject go)
    {
        HM_WeaponSelection.SelectItem(CurHeroWeaponId);
    }
    #endregion

    #region 按钮事件

    private void OnClickBuy(GameObject go)
    {
        // 0 is passed as the store entry id when the weapon has no store item.
        StoreMenuPanel.CallBuyItemPanel(StoreItem.BelongingType.WEAPON, CurHeroWeaponId, mCurWeaponStoreItem == null ? 0 : mCurWeaponStoreItem.ID);
    }
    #endregion

    #region 逻辑

    /// <summary>
    /// Scans the sorted store items in order and returns the first WEAPON entry whose ItemID equals
    /// weaponID. Null entries are skipped, and null is returned when nothing matches or the array
    /// is null.
    /// </summary>
    private static StoreItem GetWeaponStoreItem(int weaponID)
    {
        StoreItem[] items = GameStoreDataManager.GetInstance().GetItemsWithSequenceSort();
        if (null == items)
        {
            return null;
        }

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
                continue;
            if (
                    items[i].Beloning == StoreItem.BelongingType.WEAPON && items[i].ItemID == weaponID)
            {
                return items[i];
            }
        }
        return null;
    }

    #endregion

    #region EventListener

    /// <summary>
    /// Only the item whose id equals the new selection acts: it sets its highlight. Other items
    /// leave their highlight untouched here.
    /// </summary>
    private void OnWeaponItemSelected(int cur, int last)
    {
        int newSelectedTypeId = cur;
        if (newSelectedTypeId.Equals(CurHeroWeaponId))
        {
            if (highLight)
            {
                highLight.IsSelected = true;
            }
        }
    }

    private void _OnUserObtainNewItem(StoreItem.BelongingType itemType, int itemId)
    {
        // Gaining a weapon refreshes the buy state only when it is this item's weapon, but
        // refreshes the tags for any weapon. Gaining a hero refreshes only the price.
        if (itemType == StoreItem.BelongingType.WEAPON)
        {
            if (itemId == CurHeroWeaponId)
                showBuyStatues();
            if (mCurWeaponStoreItem != null)
                ShowStoreItemTag(StoreItem.BelongingType.WEAPON, CurHeroWeaponId, mCurWeaponStoreItem);
        }
        else if (itemType == StoreItem.BelongingType.HERO)
        {
            UpdatePriceInfo();
        }
    }

    #endregion

    private void UpdatePriceInfo()
    {
        if (priceDisplay)
        {
            // The price is requested as a WEAPON with the current weapon id.
            priceDisplay.ShowPriceInfo(StoreItem.BelongingType.WEAPON, CurHeroWeaponId);
        }
    }
}
}
