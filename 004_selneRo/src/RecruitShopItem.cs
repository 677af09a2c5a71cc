/*
 * Fills one recruit-shop row from an EmployerStoreItemInfo and turns a click on its exchange
 * button into a confirmed purchase request. Awake copies widget references from an
 * XDataRecruitShopItem on the same object and finds the remaining labels by child path, so
 * ShowItemInfo has to run after Awake because it writes into those references. ShowItemInfo looks
 * up the item's BattleProp and picks the weapon, hero, skin or plain-name layout from its class.
 * It then rebuilds the award icon under the item root and sets the exchange controls from the item
 * state. The item it was last given and the panel it looks up are the state that OnClickExchange
 * reads later.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.Employer;
using cybeZo;
using selneRo.Project.UIScript;

public class RecruitShopItem : MonoBehaviour
{
    private GameObject mItemRoot;
    private UITexture mItemHeroTex;
    private UILabel mItemNameLb;
    private GameObject mCanExchangeBtn;
    private UILabel mCannotExchangeLb;
    private UILabel mCostCountLb;
    private UIWidget mExchangeBtnWgt;
    /// <summary>
    /// Looked up the first time ShowItemInfo runs. OnClickExchange does nothing while this is null,
    /// and the purchase uses the key of its storeInfo.
    /// </summary>
    private RecruitShopPanel mPanel;
    private UIButtonAnimation mBtnAnim;

    private UILabel mHeroNameLb;
    private GameObject mHeroFrameTag;

    private GameObject mSkinFrameTag;
    private UILabel mSkinNameLb;
    private UILabel mSkinHeroNameLb;
    private UILabel mValidTimeLb;

    /// <summary>
    /// Last non-null info passed to ShowItemInfo. A null call keeps the earlier value but hides
    /// both exchange controls.
    /// </summary>
    private EmployerStoreItemInfo mItemInfo;

	void Awake()
	{
		// Only the fields this component carries are assigned here. Without it, these references
		// stay null and the exchange button is never wired.
		XDataRecruitShopItem xData =
			this.GetComponent<XDataRecruitShopItem>();
		if (xData != null)
		{
			this.enabled = xData.enabled;
			this.mItemRoot = xData.itemRoot;
			this.mItemHeroTex = xData.itemHero;
			this.mItemNameLb = xData.itemName;
			this.mCanExchangeBtn = xData.canExchangeBtn;
			this.mCannotExchangeLb = xData.cannotExchange;
			this.mCostCountLb = xData.costCount;
		}

        // The widget and the animation are taken from the button itself because SetButtonState
        // dims the button through the widget alpha and switches the animation on or off.
        if (mCanExchangeBtn)
        {
            mExchangeBtnWgt = mCanExchangeBtn.GetComponent<UIWidget>();
            mBtnAnim = mCanExchangeBtn.GetComponent<UIButtonAnimation>();
            UIEventListener.Get(mCanExchangeBtn).onClick = OnClickExchange;
        }
		// Init runs whether or not XData is present, since these labels are found by child path
		// rather than assigned.
		Init();
	}

    private void Init()
    {
        Transform trans = this.transform;
        mHeroNameLb = UITools.GetUIComponent<UILabel>(trans, "Name_Hero/Name");
        mHeroFrameTag = UITools.GetUIGameObject(trans, "Frame_Hero");
        mSkinFrameTag = UITools.GetUIGameObject(trans, "Frame_Skin");
        mSkinNameLb = UITools.GetUIComponent<UILabel>(trans, "Name_Skin/Name_1");
        mSkinHeroNameLb = UITools.GetUIComponent<UILabel>(trans, "Name_Skin/Name_2");
        mValidTimeLb = UITools.GetUIComponent<UILabel>(trans, "TryTime");
    }

    /// <summary>
    /// The panel reference is resolved before anything else, so the click handler can reach the
    /// store key even if this row was filled only once.
    /// </summary>
    public void ShowItemInfo(EmployerStoreItemInfo info)
    {
        if (mPanel == null)
        {
            mPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<RecruitShopPanel>();
        }

        // A null info hides both exchange controls but leaves the names, icon and award from the
        // previous fill in place.
        if (info == null)
        {
            UITools.SetActive(mCannotExchangeLb, false);
            UITools.SetActive(mCanExchangeBtn, false);
        }
        else
        {
            mItemInfo = info;
            BattleProp battleProp = BattlePropManager.GetInstance().GetData(info.itemID);
            SetButtonState(info.state);
            if (mCostCountLb)
            {
                mCostCountLb.text = info.commissionCount.ToString();
            }

            if (mItemHeroTex)
            {
                // The portrait is cleared up front, so only the weapon branch ends up showing a
                // hero texture and every other class leaves it empty.
                mItemHeroTex.mainTexture = null;
            }

            if (battleProp != null)
            {
                // Both frames and all four names are reset before the class branch, so only the
                // layout for the current class is visible when the row is filled again.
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

                if (battleProp.ClassType == PropClassType.PCT_Weapon)
                {
                    if (mItemNameLb)
                    {
                        mItemNameLb.text = UITools.CheckLanguageString(mItemNameLb, battleProp.Name);
                    }

                    // A weapon shows the portrait of the first hero in its usable-hero list. If
                    // the list is null or empty, the id passed on is 0.
                    int heroID = this.GetHeroIDByWeapon(battleProp.ID);
                    UITools.SetHeroIcon(mItemHeroTex, heroID);
                }
                else if (battleProp.ClassType == PropClassType.PCT_Hero)
                {
                    UITools.SetActive(mHeroFrameTag, true);
                    if (mHeroNameLb)
                    {
                        mHeroNameLb.text = battleProp.Name;
                    }
                }
                else if (battleProp.ClassType == PropClassType.PCT_Skin)
                {
                    UITools.SetActive(mSkinFrameTag, true);

                    // For a skin, the skin record gives both the skin name and the owning hero id,
                    // and the hero's display name comes from the prop table. If either lookup
                    // fails, that label stays empty from the reset above.
                    var data = selneRo.DataManager.HeroSkins.HeroSkinsDataManager.GetInstance().GetDataByID(battleProp.ID);
                    if (data != null)
                    {
                        if (mSkinNameLb)
                        {
                            mSkinNameLb.text = data.Name;
                        }

                        int heroId = data.HeroID;
                        BattleProp prop = BattlePropManager.GetInstance().GetData(heroId);
                        if (prop != null && mSkinHeroNameLb)
                        {
                            mSkinHeroNameLb.text = prop.Name;
                        }
                    }
                }
                else
                {
                    if (mItemNameLb)
                    {
                        mItemNameLb.text = UITools.CheckLanguageString(mItemNameLb, battleProp.Name);
                    }
                }
            }

            // Runs even when no BattleProp was found, so the award icon still tracks the item id.
            SetItem(info.itemID);

            if (mValidTimeLb)
            {
                // The valid time is divided by the seconds in a day and rounded up. For example,
                // 90000 gives 1.04, which shows as 2 days. The 1f factor keeps the division in
                // floating point, and 0 or less shows nothing.
                mValidTimeLb.text = info.validTime > 0
                    ? string.Format(UIStringHelper.GetUIStringInfo(3283), Mathf.CeilToInt(info.validTime * 1f / 86400f))
                    : string.Empty;
            }
        }
    }

    /// <summary>
    /// Replaces the award icon only for positive ids. For 0 or below, the children already under
    /// the item root are left as they are.
    /// </summary>
    private void SetItem(int itemId)
    {
        if (itemId > 0)
        {
            this.ClearItem();
            this.AddAwardItem(this.mItemRoot, itemId, 1);
        }
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    private void ClearItem()
    {
        if (this.mItemRoot != null)
        {
            // Children are destroyed immediately rather than at the end of the frame, so the new
            // icon added right after is the only child present.
            UITools.DestroyImmediateChildren(this.mItemRoot.transform);
        }
    }

    /// <summary>
    /// The prefab is fetched at normal award size and parented under root. The award then shows the
    /// item with the given count and takes the root's layer, so it is drawn on the same layer as
    /// the row.
    /// </summary>
    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        GameObject item = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.NORMAL_SIZE, itemId);
        if (item != null && root != null)
        {
            GameObject insta = NGUITools.AddChild(root.gameObject, item);
            if (insta != null)
            {
                insta.SetActive(true);
                BaseAward award = insta.GetComponent<BaseAward>();
                if (award != null)
                {
                    award.ShowItemInfo(itemId, itemCount);
                    award.SetShow(false);
                    award.SetLayer(root.layer);
                }
            }
        }
    }

    /// <summary>
    /// Both controls are hidden first and each case turns on at most one, so a state that no case
    /// lists shows neither.
    /// </summary>
    private void SetButtonState(EmployerStoreItemInfo.ItemState state)
    {
        UITools.SetActive(mCannotExchangeLb, false);
        UITools.SetActive(mCanExchangeBtn, false);

        switch (state)
        {
            // Exhausted items show no button and no label.
            case EmployerStoreItemInfo.ItemState.EXHAUST: //抽空
                break;
            // Full alpha and an active animation undo any dimming left from an earlier NOT_ENOUGH
            // fill.
            case EmployerStoreItemInfo.ItemState.CAN_EXCHANGE: // 可兑换
                UITools.SetActive(mCanExchangeBtn, true);
                if (mExchangeBtnWgt)
                {
                    mExchangeBtnWgt.alpha = 1;
                }
                if (mBtnAnim != null)
                {
                    mBtnAnim.enabled = true;
                }
                break;
            case EmployerStoreItemInfo.ItemState.CAN_NOT_EXCHANGE: // 不可兑换
                UITools.SetActive(mCannotExchangeLb, true);
                break;
            // The button stays visible but is dimmed to 0.3 alpha with its animation off. A click
            // still does nothing, because OnClickExchange acts only on CAN_EXCHANGE.
            case EmployerStoreItemInfo.ItemState.NOT_ENOUGH: //奖励不足
                UITools.SetActive(mCanExchangeBtn, true);
                if (mExchangeBtnWgt)
                {
                    mExchangeBtnWgt.alpha = 0.3f;
                }
                if (mBtnAnim != null)
                {
                    mBtnAnim.enabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// Opens the confirmation panel only when the item can be exchanged and the panel has store
    /// info. The purchase request itself is sent only from the confirm callback.
    /// </summary>
    private void OnClickExchange(GameObject go)
    {
        if (mItemInfo != null && mPanel != null)
        {
            if (mItemInfo.state == EmployerStoreItemInfo.ItemState.CAN_EXCHANGE && mPanel.storeInfo != null)
            {
                var chipComfirmPanel = PlayerUIManager.UIManager.Instance.GetPanel<ChipExchangeConfirmPanel>(UIPrefabManager.UIDefine["ChipExchangeConfirmPanel"], true);
                if (chipComfirmPanel != null)
                {
                    // The item is copied into a local so the callback buys the item that was
                    // clicked, even if ShowItemInfo assigns a different item to this row before
                    // the player confirms.
                    EmployerStoreItemInfo confirmedItem = mItemInfo;
                    chipComfirmPanel.Show(confirmedItem, () =>
                    {
                        // The store key is read when the confirmation fires, not when the button
                        // was pressed, and the count is always 1.
                        EmployerFriendMgr.GetInstance().storeMgr.RequestBuy(
                            mPanel.storeInfo.key, confirmedItem.itemID, 1);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Returns the first hero in the weapon's usable-hero list, or 0 when the list is null or
    /// empty.
    /// </summary>
    private int GetHeroIDByWeapon(int weaponId)
    {
        List<int> heroList = selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponCanUseHeroList(weaponId);
        if (heroList != null && heroList.Count > 0)
        {
            return heroList[0];
        }

        return 0;
    }

    /// <summary>
    /// Returns the owning hero id of a skin, or 0 when no skin record matches the id.
    /// </summary>
    public int GetHeroIDBySkin(int skinId)
    {
        var data = selneRo.DataManager.HeroSkins.HeroSkinsDataManager.GetInstance().GetDataByID(skinId);
        if (data != null)
        {
            return data.HeroID;
        }
        return 0;
    }
}
