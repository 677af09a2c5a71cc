/*
 * Shows one recommended store entry. ShowInfo takes a StoreItem, switches between an owned tag and
 * a coin/diamond price grid, fills either a single name label or a two-label name pair, and
 * rebuilds the award icon under mRoot. Awake first wires the fields from the XDataNewRecommendItem
 * component and from child paths, and records mRoot's starting local position, which SetItem later
 * offsets from. The StoreItem passed to the last ShowInfo is kept. OnClick, which NGUI sends on a
 * tap, uses it to open the package or lucky-package page of StoreMenuPanel, or to jump by item ID.
 */
using UnityEngine;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;

public class NewRecommendItem : MonoBehaviour
{
    private GameObject mRoot;
    private UIGrid mPriceGrid;
    private GameObject mCoinObj;
    private GameObject mDiamondObj;
    private UILabel mCoinCountLb;
    private UILabel mDiamondCountLb;
    private GameObject mNormalNameObj;
    private UILabel mNormalNameLb;
    private GameObject mTwoNameObj;
    private UILabel mSkinNameOfTwoLb;
    private UILabel mHeroNameOfTwoLb;
    private UISprite mDiamondIcon;
    private GameObject mOwnTag;

    private StoreMenuPanel mMenuPanel;
    private StoreItem mStore;
    /// <summary>
    /// Local position of mRoot as read in Awake. SetItem always places mRoot relative to this
    /// value, so repeated calls never add up an offset.
    /// </summary>
    private Vector3 mRootDefaultPos;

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
        // Scene references come from this serialized component. When it is absent, mRoot and
        // mPriceGrid stay null and the null checks further down skip the steps that need them.
        XDataNewRecommendItem lXData = this.GetComponent<XDataNewRecommendItem>();
        if (null != lXData)
        {
            enabled = lXData.enabled;
            mRoot = lXData.root;
            mPriceGrid = lXData.priceGrid;
        }

        if(mRoot)
        {
            mRootDefaultPos = mRoot.transform.localPosition;
        }
    }

    private void InitComponent()
    {
        Transform tTrans = this.transform;

        if (mPriceGrid != null)
        {
            Transform lGrid = mPriceGrid.transform;
            mCoinObj = UITools.GetUIGameObject(lGrid, "Gold");
            mDiamondObj = UITools.GetUIGameObject(lGrid, "Diamond");
            // The diamond icon is the UISprite on the Diamond object itself, so its sprite can be
            // changed to match the currency of the price shown.
            mDiamondIcon = UITools.GetUIComponent<UISprite>(lGrid, "Diamond");
            mCoinCountLb = UITools.GetUIComponent<UILabel>(lGrid, "Gold/Label");
            mDiamondCountLb = UITools.GetUIComponent<UILabel>(lGrid, "Diamond/Label");
        }

        mNormalNameObj = UITools.GetUIGameObject(tTrans, "Normal");
        mNormalNameLb = UITools.GetUIComponent<UILabel>(tTrans, "Normal/Name");

        mTwoNameObj = UITools.GetUIGameObject(tTrans, "TwoName");
        mSkinNameOfTwoLb = UITools.GetUIComponent<UILabel>(tTrans, "TwoName/Skin");
        mHeroNameOfTwoLb = UITools.GetUIComponent<UILabel>(tTrans, "TwoName/Hero");

        mOwnTag = UITools.GetUIGameObject(tTrans, "Cost/Have");
    }

    // 显示信息
    public void ShowInfo(StoreItem store)
    {
        if (mMenuPanel == null)
        {
            // The menu panel is looked up lazily and retried on each call until it is found;
            // OnClick needs it to switch store pages.
            mMenuPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<StoreMenuPanel>();
        }

        mStore = store;

        if (null == mStore)
        {
            // A null item hides the coin and diamond tags and both name rows, then returns. The
            // owned tag and the award icon under mRoot are left as they were.
            ResetUI();
            return;
        }

        //是否拥有
        bool isOwner = selneRo.GameLogic.GameHallLogic.StoreHelper.CheckShowOwned(mStore.Beloning, mStore.ItemID);

        // Owned items hide the whole price grid and show the owned tag instead, so the price
        // branches below run only for items not yet owned.
        if (isOwner)
        {
            UITools.SetActive(mOwnTag, true);
            UITools.SetActive(mPriceGrid, false);
        }
        else
        {
            UITools.SetActive(mOwnTag, false);
            UITools.SetActive(mPriceGrid, true);
            // For this sell type both slots read price slot 3. The coin tag needs GOLD_CASH and
            // the diamond tag needs GOLD_COINS, each with Price_3 above zero, so at most one of
            // the two appears.
            if(mStore.SellsType == StoreItem.SellType.SellType_16)
            {
                bool bCoinValid_3 = mStore.ItemPriceType_3 == USERDATETYPE.GOLD_CASH && mStore.Price_3 > 0;
                // A discount is shown whenever the discounted price differs from the list price;
                // for example Price_3 100 with a discounted price of 80 writes 80 in the discount
                // color.
                bool bCoinDiscount_3 = mStore.GetDiscountPrice_3() != mStore.Price_3;

                ShowPriceInfo(bCoinValid_3, bCoinDiscount_3, USERDATETYPE.GOLD_CASH, mStore.Price_3, mStore.GetDiscountPrice_3(), mCoinObj, null, mCoinCountLb);

                bool bDiamondValid_3 = mStore.ItemPriceType_3 == USERDATETYPE.GOLD_COINS && mStore.Price_3 > 0;
                bool bDiamondDiscount_3 = store.GetDiscountPrice_3() != store.Price_3;

                ShowPriceInfo(bDiamondValid_3, bDiamondDiscount_3, USERDATETYPE.GOLD_COINS, mStore.Price_3, mStore.GetDiscountPrice_3(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }
            else if(mStore.SellsType == StoreItem.SellType.SellType_18)
            {
                // Here the discount display does not compare prices. Both slots show their
                // discounted price only when GameStoreStrategy.BuyCount for this store ID is
                // exactly 1, and the list price otherwise.
                bool bDiscount = GameStoreStrategy.BuyCount(mStore.ID) == 1;

                // Coin reads price slot 2 and diamond reads slot 1, each required to be in its own
                // currency and above zero.
                bool bCoinValid_2 = mStore.ItemPriceType_2 == USERDATETYPE.GOLD_CASH && mStore.Price_2 > 0;
                ShowPriceInfo(bCoinValid_2, bDiscount, USERDATETYPE.GOLD_CASH, mStore.Price_2, mStore.GetDiscountPrice_2(), mCoinObj, null, mCoinCountLb);

                bool bDiamondValid_1 = mStore.ItemPriceType_1 == USERDATETYPE.GOLD_COINS && mStore.Price_1 > 0;
                ShowPriceInfo(bDiamondValid_1, bDiscount, USERDATETYPE.GOLD_COINS, mStore.Price_1, mStore.GetDiscountPrice_1(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }
            else
            {
                // In the default case coin validity depends on the discounted price rather than
                // Price_2, so a discounted price of zero hides the coin tag even when Price_2 is
                // set.
                bool bCoinValid_2 = store.ItemPriceType_2 == USERDATETYPE.GOLD_CASH && store.GetDiscountPrice_2() > 0;
                bool bCoinDiscount_2 = store.GetDiscountPrice_2() != store.Price_2;
                ShowPriceInfo(bCoinValid_2, bCoinDiscount_2, USERDATETYPE.GOLD_CASH, mStore.Price_2, mStore.GetDiscountPrice_2(), mCoinObj, null, mCoinCountLb);

                // The diamond slot accepts any currency in slot 1; ShowPriceInfo receives
                // ItemPriceType_1 and sets the icon sprite to match it.
                bool bDiamondValid_1 = store.GetDiscountPrice_1() > 0;
                bool bDiamondDiscount_1 = store.GetDiscountPrice_1() != store.Price_1;
                ShowPriceInfo(bDiamondValid_1, bDiamondDiscount_1, store.ItemPriceType_1, mStore.Price_1, mStore.GetDiscountPrice_1(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }
            
            if (mPriceGrid)
            {
                // The grid is laid out again after its tags were switched on or off.
                mPriceGrid.Reposition();
            }
        }

        // TYPE_5 and TYPE_12 items use the two-label layout (an item or skin name plus a hero
        // name); every other kind uses the single name label.
        bool bekTwoNameObj = store.Beloning == StoreItem.BelongingType.TYPE_5 || store.Beloning == StoreItem.BelongingType.TYPE_12;

        UITools.SetActive(mTwoNameObj, bekTwoNameObj);
        UITools.SetActive(mNormalNameObj, !bekTwoNameObj);

        if (bekTwoNameObj)
        {
            if (store.Beloning == StoreItem.BelongingType.TYPE_5)
            {
                // For TYPE_5 the item ID is looked up as a hero skin. The skin's name goes on the
                // first label, and the hero's name goes on the second, found as a BattleProp
                // through the skin's HeroID.
                HeroSkinsData lHeroSkinsdata = HeroSkinsDataManager.GetInstance().GetDataByID(store.ItemID);

                if (lHeroSkinsdata != null)
                {
                    if (mSkinNameOfTwoLb)
                    {
                        mSkinNameOfTwoLb.text = lHeroSkinsdata.Name;
                    }

                    int l_iHeroID = lHeroSkinsdata.HeroID;

                    BattleProp lBattleProp = BattlePropManager.GetInstance().GetData(l_iHeroID);

                    if (lBattleProp != null && mHeroNameOfTwoLb)
                    {
                        mHeroNameOfTwoLb.text = lBattleProp.Name;
                    }
                }
            }
            else if (store.Beloning == StoreItem.BelongingType.TYPE_12)
            {
                BattleProp lBattleProp = BattlePropManager.GetInstance().GetData(store.ItemID);

                if (lBattleProp != null && mSkinNameOfTwoLb)
                {
                    // Only this name is passed through CheckLanguageString with its label; the
                    // other labels receive the raw Name.
                    mSkinNameOfTwoLb.text = UITools.CheckLanguageString(mSkinNameOfTwoLb, lBattleProp.Name);
                }

                // The hero label for TYPE_12 names the hero that WeaponHelper reports as the
                // item's default user, again through that hero's BattleProp entry.
                int lHeroID = selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponCanUseDefaultHeroID(store.ItemID);
                BattleProp lBattleWeaponProp = BattlePropManager.GetInstance().GetData(lHeroID);

                if (lBattleWeaponProp != null && mHeroNameOfTwoLb)
                {
                    mHeroNameOfTwoLb.text = lBattleWeaponProp.Name;
                }
            }
        }
        else
        {
            // When no BattleProp exists for the ID, the single name label keeps whatever text an
            // earlier call left in it.
            BattleProp lBattleProp = BattlePropManager.GetInstance().GetData(store.ItemID);

            if (lBattleProp != null)
            {
                // Package and lucky-package props show the store entry's own name instead of the
                // prop name.
                if (lBattleProp.ClassType == PropClassType.PACKAGE || lBattleProp.ClassType == PropClassType.PROPLUCKYPACKAGE)
                {
                    if (mNormalNameLb)
                    {
                        mNormalNameLb.text = store.name;
                    }
                }
                else
                {
                    if (mNormalNameLb)
                    {
                        mNormalNameLb.text = lBattleProp.Name;
                    }
                }

            }
        }

        // The icon is rebuilt on every non-null call, whether or not the item is owned.
        SetItem(store.ItemID);
    }

    /// <summary>
    /// Shows one currency tag. An invalid price only hides the tag. A valid one sets the icon from
    /// priceType when an icon is given, and writes a single number into the label.
    /// </summary>
    private void ShowPriceInfo(bool bValid, bool bDiscount, USERDATETYPE priceType, int price, int discountPrice, GameObject tag, UISprite icon, UILabel count)
    {
        UITools.SetActive(tag, bValid);

        if (bValid)
        {
            if (icon != null)
            {
                icon.spriteName = EnumHelper.MoneyIcon(priceType);
            }

            if (count != null)
            {
                // Only one figure is written: the discounted price in one NGUI color tag or the
                // list price in another, closed by [-]. For example, bDiscount true with
                // discountPrice 80 gives [0fffe0]80[-].
                count.text = string.Format("{0}[-]", bDiscount ? string.Format("[0fffe0]{0}", discountPrice) : string.Format("[d3d3d3]{0}", price));
            }
        }
    }

    // 设置带有动画星级的Item
    private void SetItem(int itemId)
    {
        // IDs of zero or below leave mRoot and its previous icon untouched.
        if (itemId > 0)
        {
            // Existing children are destroyed immediately, so mRoot holds only the new icon once
            // AddAwardItem has run.
            ClearItem();

            BattleProp lBattleProp = BattlePropManager.GetInstance().GetData(itemId);

            // An ID with no prop data is placed like the other prop kinds.
            if (lBattleProp != null && (lBattleProp.ClassType == PropClassType.UNIQUESKIL || lBattleProp.ClassType == PropClassType.ACTIVITYPROP))
            {
                if (mRoot)
                {
                    mRoot.transform.localPosition = mRootDefaultPos;
                }
            }
            else
            {
                if (mRoot)
                {
                    // Other kinds, including IDs without prop data, sit 30 units above the
                    // default; for example a default of (0, -40, 0) becomes (0, -10, 0).
                    mRoot.transform.localPosition = new Vector3(mRootDefaultPos.x, mRootDefaultPos.y + 30, mRootDefaultPos.z);
                }
            }

            AddAwardItem(mRoot, itemId, 1);
        }
    }

    // 清除item
    private void ClearItem()
    {
        if (mRoot != null)
        {
            // 删除物品
            UITools.DestroyImmediateChildren(mRoot.transform);
        }
    }
    // 添加装备
    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // 获取装备
        GameObject tObjTemplate = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.BIG, itemId);

        // 显示装备
        if (tObjTemplate != null && root != null)
        {
            // AddChild instantiates the template under root. The copy is then activated, filled
            // for the item and count, and put on root's layer.
            GameObject tItem = NGUITools.AddChild(root.gameObject, tObjTemplate);

            if (tItem != null)
            {
                tItem.SetActive(true);
                // 显示装备
                BaseAward lBase = tItem.GetComponent<BaseAward>();

                if (lBase != null)
                {
                    lBase.ShowItemInfo(itemId, itemCount);
                    lBase.SetShow(false);
                    lBase.SetLayer(root.layer);
                }
            }
        }
    }

    // 重置UI
    private void ResetUI()
    {
        UITools.SetActive(mCoinObj, false);
        UITools.SetActive(mDiamondObj, false);

        UITools.SetActive(mNormalNameObj, false);
        UITools.SetActive(mTwoNameObj, false);
    }

    // 点击事件
    private void OnClick()
    {
        // Taps before any item was shown, or on an ID with no BattleProp, do nothing.
        if (null == mStore)
        {
            return;
        }

        BattleProp lBattleProp = BattlePropManager.GetInstance().GetData(mStore.ItemID);

        if (null == lBattleProp)
        {
            return;
        }

        if(lBattleProp.ClassType == PropClassType.PROPLUCKYPACKAGE)
        {
            if(mMenuPanel != null)
            {
                // The static default ID is set before ChangeState so it is already in place when
                // the lucky-package page opens. Without a menu panel the tap does nothing.
                StoreLuckyPackagePanel.defaultStoreItemID = mStore.ItemID;
                mMenuPanel.ChangeState((int)selneRo.GameLogic.Store.StorePanelState.LuckyPackage);
            }
        }
        else if(lBattleProp.ClassType == PropClassType.PACKAGE)
        {
            if (mMenuPanel != null)
            {
                // Same order as above for the package page: the static ID first, then the state
                // change.
                StorePackagePanel.defaultStoreItemID = mStore.ItemID;
                mMenuPanel.ChangeState((int)selneRo.GameLogic.Store.StorePanelState.Package);
            }
        }
        else
        {
            // Any other prop kind is passed to UIJumpStateManager with its item ID.
            UIJumpStateManager.GetInstance().OnJump(mStore.ItemID);
        }
    }
}
