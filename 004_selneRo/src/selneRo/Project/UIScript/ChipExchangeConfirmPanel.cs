/*
 * A confirmation dialog for exchanging either chips or the employer store's currency for an item.
 * Awake copies widget references from XDataChipExchangeConfirmPanel and binds the confirm and
 * return buttons, while Initialize looks up the hero, skin and valid-time labels by child path.
 * Each Show overload opens the panel, registers it for back-key handling, fills the item preview
 * and price, and stores the callback. Confirming runs that callback and then hides the panel,
 * while returning only hides it. Hide clears the back-key registration made by Show, and Update
 * turns an Escape key-up into a return while that registration is active.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.GameLogic.Employer;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using cybeZo;

namespace selneRo.Project.UIScript
{
/// <summary>碎片兑换确认面板. </summary>
public class ChipExchangeConfirmPanel : NGUIBasePanel
{
    /// <summary>物品名称. </summary>
    private UILabel mNameLb = null;

    /// <summary>雇用点图标. </summary>
    private UITexture employMoneyIcon = null;
    
    /// <summary>物品依附相框. </summary>
    private GameObject mItemRoot = null;

    /// <summary>物品图片. </summary>
    private UISprite mIcon = null;
    
    /// <summary>确定购买按钮. </summary>
    private GameObject mBtn = null;

    /// <summary>物品数量. </summary>
    private UILabel mNumLb = null;

    /// <summary>退出按钮. </summary>
    private GameObject mReturnBtn = null;

    // 个性化物品兑换界面
    /// <summary>英雄名称. </summary>
    private UILabel mHeroNameLb = null;

    /// <summary>英雄兑换物框. </summary>
    private GameObject mHeroFrameTag = null;

    /// <summary>皮肤兑换物框. </summary>
    private GameObject mSkinFrameTag = null;

    /// <summary>皮肤名称. </summary>
    private UILabel mSkinNameLb = null;

    /// <summary>皮肤英雄名称. </summary>
    private UILabel mSkinHeroNameLb = null;

    /// <summary>有效时间. </summary>
    private UILabel mValidTimeLb = null;

    /// <summary>确认购买回调方法. </summary>
    private UnityEngine.Events.UnityAction mCallback = null;

    /// <summary>
    /// Button handlers are bound after base.Awake; a missing XData component leaves every reference
    /// null and binds no handlers.
    /// </summary>
    protected override void Awake()
    {
        var data = GetComponent<XDataChipExchangeConfirmPanel>();
        if (data != null)
        {
			enabled = data.enabled;

			mNameLb = data.name;
            employMoneyIcon = data.employMoneyIcon;
            mItemRoot = data.root;
            mIcon = data.icon;
            mBtn = data.btn;
            mNumLb = data.num;
            mReturnBtn = data.returnBtn;
        }
        base.Awake();

        if (mBtn)
        {
            UIEventListener.Get(mBtn).onClick = OnClickExchange;
        }

        if (mReturnBtn)
        {
            UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
        }
    }

    /// <summary>
    /// The child paths are fixed; a missing child leaves its field null, and the labels are
    /// null-checked before use.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        
        
        mHeroNameLb = UITools.GetUIComponent<UILabel>(transform, "Item/Name_Hero/Name");
        mHeroFrameTag = UITools.GetUIGameObject(transform, "Item/Frame_Hero");

        mSkinFrameTag = UITools.GetUIGameObject(transform, "Item/Frame_Skin");
        mSkinNameLb = UITools.GetUIComponent<UILabel>(transform, "Item/Name_Skin/Name_1");
        mSkinHeroNameLb = UITools.GetUIComponent<UILabel>(transform, "Item/Name_Skin/Name_2");

        mValidTimeLb = UITools.GetUIComponent<UILabel>(transform, "Item/TryTime");
    }
    
    public void Show(ChipItemInfo info, UnityEngine.Events.UnityAction callback)
    {
        Show();

        // 设置返回键检测.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), name);

        if( info != null )
        {
            // 物品.
            SetItem( info.itemID );

            // 图标.
            mIcon.gameObject.SetActive(true);
            // Chip prices show the chip sprite and hide the employer icon; the employer overload
            // does the reverse.
            employMoneyIcon.gameObject.SetActive(false);
            UITools.SetChipIcon(mIcon, info.chipType);

            // 物品数量.
            if ( mNumLb )
            {
                mNumLb.text = info.chipCount.ToString();
            }

            //存货期.
            if (mValidTimeLb)
            {
                // Chips have no validity period, so the label is cleared instead of keeping text
                // from an earlier employer item.
                mValidTimeLb.text = string.Empty;
            }
        }

        // The callback is replaced on every Show, even when info is null, and stays set after Hide
        // until the next Show.
        mCallback = callback;

        // Passes the panel's own transform, so the ViewTopLeft, ViewBottomRight and CameraView
        // children are looked up directly under it.
        SetWeaponCamera(transform);
    }

    public void Show(EmployerStoreItemInfo info, UnityEngine.Events.UnityAction callback)
    {
        Show();

        // 设置返回键检测.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), name);

        if (info != null)
        {
            // 物品.
            SetItem(info.itemID);

            // 图标.
            if (employMoneyIcon != null)
            {
                // Both icons are switched only when employMoneyIcon exists; otherwise they keep
                // their state from the previous Show.
                employMoneyIcon.gameObject.SetActive(true);
                mIcon.gameObject.SetActive(false);
            }

            // 物品数量.
            if (mNumLb)
            {
                mNumLb.text = info.commissionCount.ToString();
            }

            //存货期
            if (mValidTimeLb)
            {
                // validTime is in seconds and rounded up to whole days: 90000 s gives 90000 /
                // 86400 ≈ 1.04, shown as 2; zero or less clears the label. The format text is UI
                // string 3283.
                mValidTimeLb.text = info.validTime > 0 ? string.Format(UIStringHelper.GetUIStringInfo(3283), Mathf.CeilToInt(info.validTime * 1.0f / 86400.0f)) : string.Empty;
            }
        }

        mCallback = callback;

        SetWeaponCamera(transform);
    }
    
    // 设置物品.
    private void SetItem( int itemId )
    {
        // Item IDs of zero or below change nothing, leaving the previous preview and names on
        // screen.
        if( itemId > 0 )
        {
            // 物品属性数据.
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            if( prop != null )
            {
                // Both frames and all four name labels are reset first, so only the branch for the
                // current class type shows anything.
                UITools.SetActive(mHeroFrameTag, false);
                UITools.SetActive(mSkinFrameTag, false);
                
                if( mNameLb )
                {
                    mNameLb.text = string.Empty;                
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

                //道具
                if (prop.ClassType == PropClassType.EPCT_PROP)
                {
                    if (mNameLb)
                    {
                        // Plain props and the final else branch go through CheckLanguageString,
                        // while hero names are set directly.
                        mNameLb.text = UITools.CheckLanguageString(mNameLb, prop.Name);
                    }
                }

                // 英雄
                else if (prop.ClassType == PropClassType.EPCT_HERO)
                {
                    UITools.SetActive(mHeroFrameTag, true);
                    if (mHeroNameLb)
                    {
                        mHeroNameLb.text = prop.Name;
                    }
                }
                // 皮肤
                else if (prop.ClassType == PropClassType.EPCT_HEROSKIN)
                {
                    UITools.SetActive(mSkinFrameTag, true);
                    // The skin row is looked up by the prop's own ID, and its HeroID is then
                    // resolved through BattlePropManager to get the hero name.
                    HeroSkinsData heroSkinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(prop.ID);
                    if (heroSkinData != null)
                    {
                        if (mSkinNameLb)
                        {
                            mSkinNameLb.text = heroSkinData.Name;
                        }

                        //通过数据访问
                        int heroID = heroSkinData.HeroID;
                        BattleProp heroProp = TSingleton<BattlePropManager>.GetInstance().GetData(heroID);
                        if (heroProp != null && mSkinHeroNameLb)
                        {
                            mSkinHeroNameLb.text = heroProp.Name;
                        }
                    }
                }
                //其他物品
                else
                {
                    if (mNameLb)
                    {
                        mNameLb.text = UITools.CheckLanguageString(mNameLb, prop.Name);
                    }
                }
            }

            // The preview is rebuilt even when no BattleProp is found for the ID; in that case the
            // name labels keep their previous text.
            ClearItem();
            AddAwardItem(mItemRoot, itemId, 1);
        }        
    }

    private void ClearItem()
    {
        if (mItemRoot != null)
        {
            // Removes the old preview children before AddAwardItem adds the new one.
            UITools.DestroyImmediateChildren(mItemRoot.transform);
        }        
    }

    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // Uses the BIG award prefab; nothing is added when there is no prefab for the ID or no
        // root.
        GameObject obj = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.BIG, itemId);
        if (obj != null && root != null)
        {
            GameObject item = NGUITools.AddChild(root.gameObject, obj);
            if (item != null)
            {
                item.SetActive(true);
                BaseAward award = item.GetComponent<BaseAward>();
                if (award != null)
                {
                    award.ShowItemInfo(itemId, itemCount);
                    award.SetShow(false);
                    // The new item gets the root's layer, and its count is the 1 passed by
                    // SetItem.
                    award.SetLayer(root.layer);
                }
            }
        }        
    }

    private void OnClickExchange( GameObject go )
    {
        // The callback runs before Hide, while the panel is still open.
        if( mCallback != null )
        {
            mCallback();
        }

        Hide();
    }

    public override bool Hide()
    {
        // Clears the back-key check registered in Show before the base class hides the panel.
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), name);
        return base.Hide();
    }

    private void OnClickReturn( GameObject go )
    {
        Hide();
    }

    // 设置（恢复）武器展示镜头.
    private void SetWeaponCamera(Transform weaponRoot)
    {
        if (weaponRoot == null)
            return;

        // 左上角相对坐标.
        Transform viewTL = weaponRoot.Find("ViewTopLeft");

        // 右下角相对坐标.
        Transform viewBR = weaponRoot.Find("ViewBottomRight");

        // 相机视角坐标.
        Transform cameraView = weaponRoot.Find("CameraView");

        // SetViewParam receives the child transforms even if Find returned null for any of them.
        if (WeaponViewCamera.Instance != null)
            WeaponViewCamera.Instance.SetViewParam(viewTL, viewBR, cameraView);
    }

    void Update()
    {
        // Escape is acted on only while ThirdPtfMgr reports this instance as supported, a state
        // that Show registers and Hide clears.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
    }
}
}
