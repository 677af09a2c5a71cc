/*
 * Drives one row of the gem recommendation list. Awake collects widget references, partly from
 * XDataGemRecommendItem and partly by child path. ShowItemInfo stores the given
 * GemRecommendItemInfo in mInfo and fills the row from GemSystem data: icon, frame, type colours,
 * attribute text, then one of three states (buy, upgrade, or max level). OnClick, which has no
 * caller in this file and takes its name from NGUI's click message, reads the same mInfo. It
 * either opens the store's buy panel or sends GemMainPanel to its Upgrade page for the recommended
 * gem instance.
 */
using UnityEngine;
using selneRo.GameLogic.Others.GemSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;
using selneRo.DataManager.Gem;
using selneRo.Project.UIScript;

public class GemRecommendItem : MonoBehaviour
{
    /// <summary>
    /// 宝石图标
    /// </summary>
    private UITexture mIconTex;
    /// <summary>
    /// 品质框
    /// </summary>
    private UITexture mFrameTex;
    /// <summary>
    /// 宝石名字
    /// </summary>
    private UILabel mNameLb;

    /// <summary>
    /// 宝石属性加成值
    /// </summary>
    private UILabel mAttrValueLb;
    /// <summary>
    /// 宝石属性名
    /// </summary>
    private UILabel mAttrNameLb;

    /// <summary>
    /// 购买按钮
    /// </summary>
    private GameObject mBuyBtn;
    /// <summary>
    /// 升级按钮
    /// </summary>
    private GameObject mUpgradeBtn;

    /// <summary>
    /// 满级标志
    /// </summary>
    private GameObject mFullObj;

    /// <summary>
    /// 拥有数量
    /// </summary>
    private UILabel mOwnCountLb;

    /// <summary>
    /// 宝石背景
    /// </summary>
    private UISprite mGemBgSp;
    /// <summary>
    /// 升级需要宝石数量
    /// </summary>
    private UILabel mUpgradeCostLb;
    /// <summary>
    /// 购买需要金钱类型
    /// </summary>
    private UISprite mBuyMoneyIcon;
    /// <summary>
    /// 购买需要金钱数
    /// </summary>
    private UILabel mBuyCostLb;

    /// <summary>
    /// Looked up on the first upgrade click that finds a panel and reused on later clicks.
    /// </summary>
    private GemMainPanel mMainPanel;

    /// <summary>
    /// 推荐信息
    /// </summary>
    private GemRecommendItemInfo mInfo;

    private void Awake()
    {
        // Binding in Awake makes the references ready before the owning list first calls
        // ShowItemInfo on a freshly created row.
        Init();
    }

    private void Init()
    {
        XDataGemRecommendItem xData = GetComponent<XDataGemRecommendItem>();
        if (xData != null)
        {
            // Without the XData component, these nine references stay null, and every null check
            // in this class then skips the matching widget.
            this.enabled = xData.enabled;
            mIconTex = xData.icon;
            mFrameTex = xData.frame;
            mNameLb = xData.name;
            mAttrValueLb = xData.attrValue;
            mAttrNameLb = xData.attrName;
            mBuyBtn = xData.buy;
            mUpgradeBtn = xData.upgrade;
            mFullObj = xData.full;
            mOwnCountLb = xData.ownCount;
        }

        InitComponent();
    }

    private void InitComponent()
    {
        Transform trans = this.transform;
        // These four widgets are not carried by the XData component, so they are found by path
        // under this row.
        mGemBgSp = UITools.GetUIComponent<UISprite>(trans, "Animation/Icon/Bg");
        mUpgradeCostLb = UITools.GetUIComponent<UILabel>(trans, "Animation/CanBuy/Diamond_2/Num");
        mBuyMoneyIcon = UITools.GetUIComponent<UISprite>(trans, "Animation/CanBuy/Diamond_1/Icon");
        mBuyCostLb = UITools.GetUIComponent<UILabel>(trans, "Animation/CanBuy/Diamond_1/Num");
    }

    public void ShowItemInfo(GemRecommendItemInfo info)
    {
        if (info == null)
        {
            // A null info clears the row but leaves mInfo untouched, so OnClick still acts on the
            // previously shown recommendation.
            ResetUI();
            return;
        }

        mInfo = info;
        // If the gem id is unknown, the whole visual block below is skipped and only the owned
        // count is refreshed.
        GemItemInfo gemInfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(info.itemID);
        if (gemInfo != null)
        {
            //icon
            BaseAward.SetGemIcon(mIconTex, gemInfo.icon);
            BaseAward.SetGemFrame(mFrameTex, gemInfo.icon, gemInfo.level);

            // The gem type, cast to int, selects both the background colour and the text colour
            // shared with the decompose list.
            Color bgColor = GemDecomposeItem.GemBackgroundColor((int) gemInfo.type);
            //背景色
            if (mGemBgSp)
            {
                mGemBgSp.color = bgColor;
            }

            Color typeColor = GemDecomposeItem.GemTextColor((int) gemInfo.type);
            //名字
            if (mNameLb)
            {
                mNameLb.text = gemInfo.name;
                mNameLb.color = typeColor;
            }

            //属性名
            if (mAttrNameLb)
            {
                mAttrNameLb.text = gemInfo.attributeInfo.attributeName;
                mAttrNameLb.color = typeColor;
            }

            //属性加成
            if (mAttrValueLb)
            {
                // Both branches format with two decimals, for example 12.5 becomes "12.50%" for
                // Percent and "12.50" otherwise.
                if (gemInfo.attributeInfo.addType == GemAttributeInfo.AddType.Percent)
                {
                    mAttrValueLb.text = string.Format("{0}%", gemInfo.attributeInfo.value.ToString("0.00"));
                }
                else
                {
                    mAttrValueLb.text = string.Format("{0}", gemInfo.attributeInfo.value.ToString("0.00"));
                }
            }

            // All three state objects are hidden first so that only the one chosen by
            // recommendType is shown; any other recommendType leaves all three hidden.
            UITools.SetActive(mBuyBtn, false);
            UITools.SetActive(mUpgradeBtn, false);
            UITools.SetActive(mFullObj, false);

            switch (info.recommendType)
            {
                case GemRecommendItemInfo.RecommendType.buy:
                    // Store entries are searched in the GEM_HOLE category by the gem's template
                    // id.
                    StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(
                            StoreItem.BelongingType.GEM_HOLE, mInfo.itemID);
                    if (item != null)
                    {
                        //现价
                        if (item.Price_1 > 0)
                        {
                            if (mBuyMoneyIcon)
                            {
                                mBuyMoneyIcon.spriteName = EnumHelper.MoneyIcon(item.ItemPriceType_1);
                            }
                            if (mBuyCostLb)
                            {
                                mBuyCostLb.text = item.GetDiscountPrice_1().ToString();
                            }
                        }
                        else if (item.Price_2 > 0)
                        {
                            if (mBuyMoneyIcon)
                            {
                                mBuyMoneyIcon.spriteName = EnumHelper.MoneyIcon(item.ItemPriceType_2);
                            }

                            if (mBuyCostLb)
                            {
                                mBuyCostLb.text = item.GetDiscountPrice_2().ToString();
                            }
                        }
                    }
                    UITools.SetActive(mBuyBtn, true);

                    break;
                case GemRecommendItemInfo.RecommendType.upgrade:
                    // A gem already at max level shows the full mark instead of an upgrade button,
                    // so no upgrade cost is displayed.
                    if (gemInfo.isMaxLevel)   //满级
                    {
                        UITools.SetActive(mFullObj, true);
                    }
                    else
                    {
                        // The upgrade cost shown is the number of stones the gem data reports for
                        // one upgrade.
                        GemData gemData = TSingleton<GemSystem>.GetInstance().dataMgr.GetGemData(mInfo.itemID);
                        if (mUpgradeCostLb)
                        {
                            mUpgradeCostLb.text = gemData.stoneCountOfUpgrade.ToString();
                        }
                        UITools.SetActive(mUpgradeBtn, true);
                    }

                    break;
            }
        }

        if (mOwnCountLb)
        {
            // The count is written as a number followed by a localized UI string looked up by id.
            mOwnCountLb.text = info.ownCount + UIStringHelper.GetUIStringInfo(923);
        }
    }

    /// <summary>
    /// Clears textures, texts and the three state objects; background colour and cost labels keep
    /// their last values.
    /// </summary>
    private void ResetUI()
    {
        if (mIconTex)
        {
            mIconTex.mainTexture = null;
        }

        if (mFrameTex)
        {
            mFrameTex.mainTexture = null;
        }

        if (mNameLb)
        {
            mNameLb.text = string.Empty;
        }

        if (mAttrValueLb)
        {
            mAttrValueLb.text = string.Empty;
        }

        if (mAttrNameLb)
        {
            mAttrNameLb.text = string.Empty;
        }

        if (mOwnCountLb)
        {
            mOwnCountLb.text = string.Empty;
        }

        UITools.SetActive(mBuyBtn, false);
        UITools.SetActive(mUpgradeBtn, false);
        UITools.SetActive(mFullObj, false);
    }

    private void OnClick()
    {
        // A row that has never received a non-null info ignores clicks.
        if (mInfo == null)
        {
            return;
        }

        switch (mInfo.recommendType)
        {
            case GemRecommendItemInfo.RecommendType.buy:
                if (mInfo != null)
                {
                    StoreItem item = TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(
                            StoreItem.BelongingType.GEM_HOLE, mInfo.itemID);
                    if (item != null)
                    {
                        // The buy panel receives the store item's belonging category, its item id
                        // and its store entry id.
                        StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);
                    }
                }
                break;
            case GemRecommendItemInfo.RecommendType.upgrade:
                if (mInfo != null)
                {
                    // Gem info is fetched again at click time, so a gem that reached max level
                    // after the row was drawn no longer opens the upgrade page.
                    GemItemInfo gemInfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(mInfo.itemID);
                    if (gemInfo != null && !gemInfo.isMaxLevel) //不为空且未达到顶级
                    {
                        
                        if (mMainPanel == null)
                        {
                            mMainPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemMainPanel>();
                        }
                        if (mMainPanel != null)
                        {
                            // The instance id is assigned before SetGemPage, so it is already in
                            // place when the Upgrade page is selected.
                            mMainPanel.upgradeGemInstanceID = mInfo.upgradeItemInstanceID;
                            mMainPanel.SetGemPage(GemPage.Upgrade);
                        }
                    }
                }
                break;
        }
    }
}
