/*
 * One weapon entry in the store list. Awake takes references from an XDataStoreWeaponItem_UI and
 * from child lookups. The owning StoreWeaponPanel then calls ShowItemInfo with a weapon ID. That
 * call finds the matching store entry, sends it to sibling components, draws the weapon model and
 * name, and shows either the rebuild button (owned) or the price info (not owned). Clicking the
 * entry or its price area reports the selection to the panel, then opens the rebuild panel or the
 * buy panel.
 */
using UnityEngine;
using System.Collections;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;
using PlayerUIManager;
using selneRo;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager;

public class StoreWeaponItem_UI : TagedStoreItem
{
    #region ucd

    private int weaponID;
    public int currentWeaponID
    {
        get
        {
            return weaponID;
        }
        private set
        {
            weaponID = value;
        }
    }

    private bool selected;
    public bool isChoosed
    {
        get
        {
            return selected;
        }
        private set
        {
            selected = value;
        }
    }

    #endregion

    /// <summary>
    /// Chooses between refreshing the price info at once and first fetching the price component in
    /// a coroutine; nothing in this class sets it to true.
    /// </summary>
    private bool mInitPriceInfo;

    //物品信息显示
    private GameObject mPriceInfoObj;
    private Transform mWeaponRoot;
    private UILabel mNameLb;
    private GameObject mRebuildBtn;
    private StoreItemPriceInfo mPriceInfo;
    private GameObject mChoosedTag;
    private StoreWeaponPanel mPanel;
    private UITexture mHeroIcon;

    /// <summary>
    /// Store entry for the shown weapon, or null when no weapon entry has that ID; the buy panel
    /// then receives 0 as the entry ID.
    /// </summary>
    private StoreItem mStore;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitXData();
        InitComponent();
    }

    private void InitXData()
    {
        XDataStoreWeaponItem_UI xData = GetComponent<XDataStoreWeaponItem_UI>();

        if (xData != null)
        {
            enabled = xData.enabled;

            // objDiscountTag is inherited from TagedStoreItem.
            objDiscountTag = xData.objDiscountTag;
            mPriceInfoObj = xData.priceInfo;
            mWeaponRoot = xData.weaponRoot;
            mNameLb = xData.name;
        }
    }

    private void InitComponent()
    {
        Transform oTrans = transform;

        mHeroIcon = UITools.GetUIComponent<UITexture>(oTrans, "HeroHand");

        mRebuildBtn = UITools.GetUIGameObject(oTrans, "Button_Rebuild/Button");

        mChoosedTag = UITools.GetUIGameObject(oTrans, "IsChoosed");
        
        GameObject oGo = UITools.GetUIGameObject(oTrans, "PriceInfo");
        if(oGo)
        {
            // Clicks on the price area take the same selection path as a click on the item itself.
            UIEventListener.Get(oGo).onClick = OnClickSelected;
        }
    }

    //以ID显示物品
    public void ShowItemInfo(int weaponId, StoreWeaponPanel.ItemShowType type)
    {
        // The panel is searched for on this object and its parents, then cached for later calls.
        if (mPanel == null)
        {
            mPanel = NGUITools.FindInParents<StoreWeaponPanel>(transform);
        }

        this.currentWeaponID = weaponId;
        this.mStore = StoreWeaponPanel.GetWeaponStoreItem(currentWeaponID);

        if(null != this.mStore)
        {
            // Passes the store entry to every component on this GameObject that has an
            // UpdateItemData method; this step is skipped when there is no entry.
            base.gameObject.SendMessage("UpdateItemData", this.mStore);
        }
        
        ShowName();
       
        ShowState();
        
        // Default is used for a chosen hero's list and clears the hero icon. ShowHeroIcon is used
        // for the recommended list and shows the default hero who can use the weapon.
        if (type == StoreWeaponPanel.ItemShowType.Default)
        {
            if (mHeroIcon)
            {
                mHeroIcon.mainTexture = null;
            }
        }
        else
        {
            int heroId = WeaponHelper.GetWeaponCanUseDefaultHeroID (currentWeaponID);
            UITools.SetHeroIcon(mHeroIcon, heroId);
        }
    }

    public void ShowName()
    {
        WeaponData data = WeaponeDataManager.GetInstance().GetDataByID(currentWeaponID);
        if(data != null)
        {
            UIWeaponLoader.ShowWeaponModel(mWeaponRoot, data, UIWeaponLoader.UseParam.Param1);
            if (mNameLb != null)
            {
                mNameLb.color = data.AttributeColor;
                // Attribute level 5 and above gets an outline, lower levels a shadow; both use
                // OutLineColor.
                if (data.AttributeLv >= 5)
                {
                    mNameLb.effectStyle = UILabel.Effect.Outline;
                    mNameLb.effectColor = data.OutLineColor;
                }
                else
                {
                    mNameLb.effectStyle = UILabel.Effect.Shadow;
                    mNameLb.effectColor = data.OutLineColor;
                }
                mNameLb.text = UITools.CheckLanguageString(mNameLb, data.Name);
            }
        }
    }

    private void ShowState()
    {
        WeaponData data = WeaponeDataManager.GetInstance().GetDataByID(currentWeaponID);
        // Owned weapons show the rebuild button and hide the price; unowned weapons do the
        // reverse.
        if (data.IsOwn)
        {
            mRebuildBtn.SetActive(true);

            mPriceInfoObj.SetActive(false);
        }
        else
        {
            mRebuildBtn.SetActive(false);

            mPriceInfoObj.SetActive(true);
            if (mInitPriceInfo)
            {
                UpdatePriceInfo();
            }
            else
            {
                StartCoroutine("DelayShowPriceInfo");
            }

            
        }

        ShowStoreItemTag(StoreItem.BelongingType.WEAPON, currentWeaponID, this.mStore);
    }

    private IEnumerator DelayShowPriceInfo()
    {
        UITools.SetActive(mPriceInfoObj, true);

        // The price component is fetched only after the end of the frame in which its object was
        // made active.
        yield return new WaitForEndOfFrame();

        mPriceInfo = mPriceInfoObj.GetComponent<StoreItemPriceInfo>();

        UpdatePriceInfo();
    }

    private void UpdatePriceInfo()
    {
        if (mPriceInfo)
        {
            mPriceInfo.ShowPriceInfo(StoreItem.BelongingType.WEAPON, currentWeaponID);
        }
    }

    //选中
    public void SetSelectState(bool bChoose)
    {
        isChoosed = bChoose;

        UITools.SetActive(mChoosedTag, bChoose);
    }

    private void OnClickSelected(GameObject go)
    {
        OnSelected();
    }

    //单击
    private void OnClick()
    {
        // NGUI sends this click message when this object's collider is clicked.
        OnSelected();
    }

    /// <summary>
    /// The panel moves the selection highlight first. Owned weapons then open the rebuild panel for
    /// this ID; others open the buy panel with the store entry ID, or 0.
    /// </summary>
    private void OnSelected()
    {
        if (mPanel != null)
        {
            mPanel.OnSelectedWeaponItem(this);
        }

        WeaponData data = WeaponeDataManager.GetInstance().GetDataByID(currentWeaponID);
        if (data.IsOwn)
        {
            // IsOwn -> OpenRebuild
            WeaponRebuildPanel infoPanel = 
				UIManager.Instance.GetPanel<WeaponRebuildPanel>(UIPrefabManager.UIDefine["WeaponRebuildPanel"], true);
			infoPanel.Show(currentWeaponID);
        }
        else
        {
            // UnOwn -> OpenBuyPanel
            StoreMenuPanel.CallBuyItemPanel(StoreItem.BelongingType.WEAPON, currentWeaponID, this.mStore == null ? 0 : this.mStore.ID);
        }
    }
}
