/*
 * Fills one row of a store package list for a single item. ShowItemInfo is the entry point: it
 * keeps the ItemSuitParam, then SetState looks up the store entry with the same item ID. That
 * entry decides the owned marker, the background, the dimming and which price label shows. Talent
 * stones and gems get their count tag. The call then replaces any award prefab under mRootObj with
 * a fresh size-36 instance, and finally sets the name label from battle prop data. Widget
 * references come from XDataStorePackageMsgItem in Awake, and InitComponent adds those found by
 * child path.
 */
using UnityEngine;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;

/// <summary>
/// 礼包单个物品Item
/// </summary>
public class StorePackageMsgItem : MonoBehaviour
{
    #region member

    private UILabel mNameLb;

    private GameObject mHeroTag;

    private UITexture mHeroHalfTex;

    private GameObject mWeaponTag;

    private GameObject mPriceTag;
    private UILabel mPriceNumLb;

    private GameObject mOwnTag;

    private GameObject mDecorationTag;

    private UITexture mHeadFrameTex;
    private GameObject mHeadFrameEffect;

    private GameObject mRootObj;

    // 天赋
    private GameObject mTalentTag;
    private UILabel mTalentNumLb;

    // 宝石
    private GameObject mGemTag;
    private UILabel mGemNumLb;

    private UISprite mMoneyIcon;

    private ShapeFrameDisplay.Param mShapeFrameParam;

    /// <summary>
    /// Found as "Num_2" under the owned tag; shows the return price of an owned item instead of its
    /// buy price.
    /// </summary>
    private UILabel mOwnPriceLb;

    private UIWidget mAwardWgt;

    // 底板
    private GameObject mBgTag;
    #endregion

    #region propertys
    /// <summary>
    /// Assigned in SetState only when the store table has an entry whose ItemID matches the shown
    /// item.
    /// </summary>
    public StoreItem currentStore { get; private set; }

    public ItemSuitParam itemSuit { get; private set; }
    #endregion

    #region FunctionCall
    private void Awake()
    {
        var dataScript = GetComponent<XDataStorePackageMsgItem>();

        if (null != dataScript)
        {
            this.enabled = dataScript.enabled;
            mNameLb = dataScript.name;
            mPriceTag = dataScript.price;
            mPriceNumLb = dataScript.priceNum;
            mOwnTag = dataScript.own;
            mRootObj = dataScript.root;
            mTalentTag = dataScript.talentTag;
            mTalentNumLb = dataScript.talentNum;
            mGemTag = dataScript.gemTag;
            mGemNumLb = dataScript.gemNum;
            mMoneyIcon = dataScript.moneyIcon;
        }

        Init();
    }
    #endregion

    #region member function
    private void Init()
    {
        InitComponent();
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitComponent()
    {
        if (mOwnTag != null)
        {
            var index = mOwnTag.transform;
            mOwnPriceLb = UITools.GetUIComponent<UILabel>(index, "Num_2");
        }
        if (mRootObj != null)
        {
            // Its alpha is lowered to dim the award icon of owned items.
            mAwardWgt = mRootObj.GetComponent<UIWidget>();
        }
        // Background found at the relative path "State/Bg"; shown only for owned, non-talent items
        // that have a store entry.
        mBgTag = UITools.GetUIGameObject(gameObject.transform, "State/Bg");
    }

    public void ShowItemInfo(ItemSuitParam info)
    {
        // Item IDs of 0 or below are ignored entirely, so the row keeps whatever it showed before.
        if (info.itemID > 0)
        {
            // Must be stored before SetState, whose owned branch reads itemSuit.returnPrice.
            itemSuit = info;
            SetState(info.itemID, info.itemCount);

            ClearItem();
            // The icon always gets count 1; the real count is shown by the talent or gem label and
            // is multiplied into the price.
            AddAwardItem(mRootObj, info.itemID, 1);

            ShowOtherInfo(info.itemID);
        }
    }

    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // Nothing is added when no prefab exists for the ID or the root is missing.
        var go = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.Size_36, itemId);
        if (null != go && null != root)
        {
            var obj = NGUITools.AddChild(root.gameObject, go);
            if (null != obj)
            {
                obj.SetActive(true);
                var award = obj.GetComponent<BaseAward>();
                if (null != award)
                {
                    award.ShowItemInfo(itemId, itemCount);
                    award.SetShow(false);
                }
            }
        }
    }

    private void ShowOtherInfo(int itemId)
    {
        // An ID of 0 clears the name; an ID with no battle prop data leaves the label unchanged.
        if (itemId == 0)
        {
            if (mNameLb)
            {
                mNameLb.text = string.Empty;
            }
            return;
        }

        BattleProp item = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        if (null != item)
        {
            if (mNameLb)
            {
                mNameLb.text = UITools.CheckLanguageString(mNameLb, item.Name);
            }
        }
    }

    private void SetState(int itemId, int count)
    {
        // 给出该道具信息以及是否属于优惠商品
        var storeItem = TSingleton<GameStoreDataManager>.GetInstance().GetDataByFunc(
            (data) =>
            {
                return data.ItemID == itemId;
            });

        var isTalent = IsTalentStone(itemId);

        // Enabled up front, then overwritten in both branches below.
        UITools.SetActive(mBgTag, true);
        // 如果商城属性无该信息（无该道具或无优惠），则按普通的显示
        if (storeItem != null)
        {
            currentStore = storeItem;
            var ownType = currentStore.Beloning;
            bool isOwn = IsOwn(ownType, itemId);

            // Talent stones never show the owned marker, even when owned.
            NGUITools.SetActive(mOwnTag, isOwn && !isTalent);
            NGUITools.SetActive(mPriceTag, false);

            UITools.SetActive(mBgTag, isOwn && !isTalent);

            if (mAwardWgt != null)
                mAwardWgt.alpha = isOwn ? 0.5f : 1f;

            if (!isOwn)
            {
                // Not owned: the discounted price of price type 1 times the count, e.g. 30 × 2
                // shows "60", with the matching currency icon.
                SetPrice(mPriceNumLb, currentStore.GetDiscountPrice_1(), count);
                if (mMoneyIcon != null)
                {
                    mMoneyIcon.spriteName = EnumHelper.MoneyIcon(currentStore.ItemPriceType_1);
                }
            }
            else
            {
                // Owned: the return price times the count, shown with the gold icon.
                SetPrice(mOwnPriceLb, itemSuit.returnPrice, count);
                if (mMoneyIcon != null)
                {
                    mMoneyIcon.spriteName = EnumHelper.MoneyIcon(USERDATETYPE.GOLD);
                }
            }
        }
        else
        {
            NGUITools.SetActive(mOwnTag, false);
            NGUITools.SetActive(mPriceTag, false);
            UITools.SetActive(mBgTag, false);
        }

        bool isGem = IsGem(itemId);
        // These tags do not depend on a store entry; talent is tested first, so an item counted as
        // both would fill only the talent label.
        NGUITools.SetActive(mTalentTag, isTalent);
        NGUITools.SetActive(mGemTag, isGem);
        if (isTalent)
        {
            if (mTalentNumLb)
            {
                mTalentNumLb.text = count.ToString();
            }
        }
        else if (isGem)
        {
            if (mGemNumLb)
            {
                mGemNumLb.text = count.ToString();
            }
        }
    }

    private void SetPrice(UILabel lbl, int price, int count)
    {
        if (lbl)
        {
            lbl.text = (price * count).ToString();
        }
    }

    private bool IsOwn(StoreItem.BelongingType type, int itemId)
    {
        // Ownership here means TimeLimitItemMgr reports the item as permanent for the store
        // entry's belonging type.
        return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(type, itemId);
    }

    private bool IsTalentStone(int itemId)
    {
        var item = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        // Items with no battle prop data count as neither talent stones nor gems.
        return item != null && item.ClassType == PropClassType.PropCls_Genius;
    }

    private bool IsGem(int itemId)
    {
        BattleProp item = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        // Both the Gem and GemEq classes count as gems.
        return item != null && (item.ClassType == PropClassType.PropCls_Gem || item.ClassType == PropClassType.PropCls_GemEq);
    }

    private void ClearItem()
    {
        if (mRootObj != null)
        {
            // Destroys the previous award instances immediately, before AddAwardItem adds the new
            // one in the same ShowItemInfo call.
            for (int i = 0, count = mRootObj.transform.childCount; i < count; i++)
            {
                GameObject.DestroyImmediate(mRootObj.transform.GetChild(i).gameObject);
            }
        }
    }
    #endregion
}
