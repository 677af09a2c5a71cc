/*
 * Fills one cell of a store recommendation list from a StoreItem: whether the player owns it, its
 * coin and diamond prices, one or two name labels, and an award icon built under a root object.
 * Awake reads the root and price grid from an XDataHotRecommendItem on the same object, then looks
 * up the price and name widgets by child path, so that setup has run before ShowInfo is called.
 * ShowInfo keeps the StoreItem it was given, and OnClick later uses it to open a package page of
 * the StoreMenuPanel or to jump by item id.
 */
using UnityEngine;

using selneRo;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.DataManager.WeaponData;

using PlayerUIManager;

public class HotRecommendItem : MonoBehaviour
{
    /// <summary>
    /// Parent of the award icon, set only from XDataHotRecommendItem; ClearItem and AddAwardItem do
    /// nothing while it is null.
    /// </summary>
    GameObject mRoot;
    /// <summary>
    /// Holds the coin and diamond slots; the price widgets are searched under it, so they all stay
    /// null when it is missing.
    /// </summary>
    UIGrid mPriceGrid;

    GameObject mCoinObj;
    GameObject mDiamondObj;
    UILabel mCoinCountLb;
    UILabel mDiamondCountLb;

    GameObject mNormalNameObj;
    UILabel mNormalNameLb;

    GameObject mTwoNameObj;
    UILabel mSkinNameOfTwoLb;
    UILabel mHeroNameOfTwoLb;
    UISprite mDiamondIcon;

    GameObject mOwnTag;
    /// <summary>
    /// Fetched on the first ShowInfo and reused by OnClick to switch store pages.
    /// </summary>
    StoreMenuPanel mMenuPanel;
    /// <summary>
    /// Item last passed to ShowInfo; a null call stores null, which makes OnClick do nothing.
    /// </summary>
    StoreItem mStore;
    private void Awake()
    {
        Init();
    }

    void Init()
    {
        InitXData();
        InitComponent();
    }

    /// <summary>
    /// With no XData component on this object, the enabled flag is untouched and root and grid stay
    /// null.
    /// </summary>
    void InitXData()
    {
        XDataHotRecommendItem xdata = GetComponent<XDataHotRecommendItem>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mRoot = xdata.root;
            mPriceGrid = xdata.priceGrid;
        }
    }

    /// <summary>
    /// Must run after InitXData, because the price widgets are searched under mPriceGrid. "Diamond"
    /// is looked up twice: as the slot object and as the UISprite that shows the currency icon.
    /// </summary>
    void InitComponent()
    {
        Transform trans = transform;
        //------------ 价格
        if (mPriceGrid != null)
        {
            Transform gridTransform = mPriceGrid.transform;
            mCoinObj = UITools.GetUIGameObject(gridTransform, "Gold");
            mDiamondObj = UITools.GetUIGameObject(gridTransform, "Diamond");
            mDiamondIcon = UITools.GetUIComponent<UISprite>(gridTransform, "Diamond");
            mCoinCountLb = UITools.GetUIComponent<UILabel>(gridTransform, "Gold/Label");
            mDiamondCountLb = UITools.GetUIComponent<UILabel>(gridTransform, "Diamond/Label");
        }
       
        //------------- 名字
        mNormalNameObj = UITools.GetUIGameObject(trans, "Normal");
        mNormalNameLb = UITools.GetUIComponent<UILabel>(trans, "Normal/Label");

        mTwoNameObj = UITools.GetUIGameObject(trans, "TwoName");
        mSkinNameOfTwoLb = UITools.GetUIComponent<UILabel>(trans, "TwoName/Skin");
        mHeroNameOfTwoLb = UITools.GetUIComponent<UILabel>(trans, "TwoName/Hero");
        mOwnTag = UITools.GetUIGameObject(trans, "Cost/Have");//拥有
    }

    public void ShowInfo(StoreItem store)
    {
        if (mMenuPanel == null)
        {
            mMenuPanel = UIManager.Instance.GetPanelWithType<StoreMenuPanel>();
        }

        mStore = store;
        // A null store hides the price slots and both name layouts, then returns before the name
        // and icon code, which all dereference store.
        if (store == null)
        {
            ResetUI();
            return;
        }

        bool own = StoreHelper.CheckShowOwned(mStore.Beloning, mStore.ItemID);
        // An owned item shows the owned tag in place of the price grid, and no price slot is
        // updated.
        if (own)
        {
            UITools.SetActive(mOwnTag, true);
            UITools.SetActive(mPriceGrid, false);
        }
        else
        {
            UITools.SetActive(mOwnTag, false);
            UITools.SetActive(mPriceGrid, true);
            // Both slots read slot 3, and at most one is shown, since ItemPriceType_3 matches
            // either GOLD or DIAMAOND. For example, type GOLD, Price_3 100 and discount price 80
            // show only the coin slot, with 80 in the discount colour.
            if (mStore.SellsType == StoreItem.SellType.DiamondAndCoin)
            {
                bool valid1 = (int)mStore.ItemPriceType_3 == (int)USERDATETYPE.GOLD && mStore.Price_3 > 0;
                bool discount1 = store.GetDiscountPrice_3() != store.Price_3;
                ShowPriceInfo(valid1, discount1, USERDATETYPE.GOLD, mStore.Price_3, mStore.GetDiscountPrice_3(), mCoinObj, null, mCoinCountLb);

                bool valid2 = (int)mStore.ItemPriceType_3 == (int)USERDATETYPE.DIAMAOND && mStore.Price_3 > 0;
                bool discount2 = store.GetDiscountPrice_3() != store.Price_3;
                ShowPriceInfo(valid2, discount2, USERDATETYPE.DIAMAOND, mStore.Price_3, mStore.GetDiscountPrice_3(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }
            else if(mStore.SellsType == StoreItem.SellType.GiftBox)
            {
                // For gift boxes the discount colour depends only on BuyCount for this store ID
                // being exactly 1, not on the discount price; coins come from slot 2 and diamonds
                // from slot 1.
                bool needShow = GameStoreStrategy.BuyCount(mStore.ID) == 1;
                bool valid2 = (int)mStore.ItemPriceType_2 == (int)USERDATETYPE.GOLD && mStore.Price_2 > 0;
                ShowPriceInfo(valid2, needShow, USERDATETYPE.GOLD, mStore.Price_2, mStore.GetDiscountPrice_2(), mCoinObj, null, mCoinCountLb);
                bool valid1 = (int)mStore.ItemPriceType_1 == (int)USERDATETYPE.DIAMAOND && mStore.Price_1 > 0;
                ShowPriceInfo(valid1, needShow, USERDATETYPE.DIAMAOND, mStore.Price_1, mStore.GetDiscountPrice_1(), mDiamondObj, mDiamondIcon, mDiamondCountLb); 
            }
            else
            {
                // Default case: the coin slot needs GOLD in slot 2 and a positive discounted
                // price. The second slot shows slot 1 whenever its discounted price is positive
                // and takes its icon from ItemPriceType_1, whatever that currency is.
                bool valid2 = (int)store.ItemPriceType_2 == (int)USERDATETYPE.GOLD && store.GetDiscountPrice_2() > 0;
                bool discount2 = store.GetDiscountPrice_2() != store.Price_2;
                ShowPriceInfo(valid2, discount2, USERDATETYPE.GOLD, mStore.Price_2, mStore.GetDiscountPrice_2(), mCoinObj, null, mCoinCountLb);

                bool valid1 = store.GetDiscountPrice_1() > 0;
                bool discount1 = store.GetDiscountPrice_1() != store.Price_1;
                ShowPriceInfo(valid1, discount1, store.ItemPriceType_1, mStore.Price_1, mStore.GetDiscountPrice_1(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }

            // Lays the grid out again after slots were shown or hidden.
            if (mPriceGrid!=null)
                mPriceGrid.Reposition();
        }

        // Skin unlocks and weapon skins use the two-label layout, a skin name plus a hero name;
        // every other belonging uses the single label.
        bool hasSecond = store.Beloning == StoreItem.BelongingType.SkinUnlock || store.Beloning == StoreItem.BelongingType.WeaponSkin;
        UITools.SetActive(mTwoNameObj, hasSecond);
        UITools.SetActive(mNormalNameObj, !hasSecond);

        if(hasSecond)
        {
            if (store.Beloning == StoreItem.BelongingType.SkinUnlock)
            {
                // The skin name comes from the hero skin table and the hero name from
                // BattlePropManager by the skin's HeroID; if the skin is not found, both labels
                // keep their earlier text.
                HeroSkinsData skinData = HeroSkinsDataManager.GetInstance().GetDataByID(store.ItemID);
                if (skinData != null)
                {
                    if (mSkinNameOfTwoLb)
                    {
                        mSkinNameOfTwoLb.text = skinData.Name;
                    }

                    int heroId = skinData.HeroID;
                    BattleProp heroProp = BattlePropManager.GetInstance().GetData(heroId);
                    if (heroProp != null && mHeroNameOfTwoLb)
                    {
                        mHeroNameOfTwoLb.text = heroProp.Name;
                    }
                }
            }
            else if (store.Beloning == StoreItem.BelongingType.WeaponSkin)
            {
                // For weapon skins the store ItemID is looked up directly in BattlePropManager,
                // and the hero label shows the default hero WeaponHelper returns for that weapon.
                BattleProp weaponProp = BattlePropManager.GetInstance().GetData(store.ItemID);
                if (weaponProp != null && mSkinNameOfTwoLb)
                {
                    mSkinNameOfTwoLb.text = UITools.CheckLanguageString(mSkinNameOfTwoLb, weaponProp.Name);
                }

                int heroId = WeaponHelper.GetWeaponCanUseDefaultHeroID(store.ItemID);
                BattleProp heroProp = BattlePropManager.GetInstance().GetData(heroId);
                if (heroProp != null && mHeroNameOfTwoLb)
                {
                    mHeroNameOfTwoLb.text = heroProp.Name;
                }
            }
        }
        else
        {
            BattleProp battleData = BattlePropManager.GetInstance().GetData(store.ItemID);
            if (battleData != null)
            {
                // Packages and lucky packages show the store entry's own name rather than the prop
                // name; if the prop lookup fails the label keeps its old text.
                if (battleData.ClassType == PropClassType.Package || battleData.ClassType == PropClassType.LuckyPackage)
                {
                    if (mNormalNameLb)
                    {
                        mNormalNameLb.text = store.name;
                    }
                }
                else if (mNormalNameLb)
                {
                    mNormalNameLb.text = battleData.Name;
                }
            }
        }

        // Runs for owned and unowned items alike.
        SetItem(store.ItemID);
    }

    /// <summary>
    /// Shows or hides one price slot; a hidden slot keeps its old icon and text. The text uses NGUI
    /// colour codes closed by [-]: bDiscount true with discountPrice 80 gives "[0fffe0]80[-]",
    /// false with price 100 gives "[d3d3d3]100[-]". The coin slot passes a null icon, so its sprite
    /// is never changed.
    /// </summary>
    void ShowPriceInfo(bool bValid, bool bDiscount, USERDATETYPE priceType, int price, int discountPrice, GameObject tag, UISprite icon, UILabel count)
    {
        UITools.SetActive(tag, bValid);
        if (bValid)
        {
            if (icon)
            {
                icon.spriteName = EnumHelper.MoneyIcon(priceType);
            }
            if (count)
            {
                count.text = string.Format("{0}[-]", bDiscount ? string.Format("[0fffe0]{0}", discountPrice) : string.Format("[d3d3d3]{0}", price));
            }
        }
    }

    /// <summary>
    /// Ids of zero or below leave mRoot and its children as they were; otherwise the old children
    /// are removed before one icon with count 1 is added.
    /// </summary>
    void SetItem(int itemId)
    {
        if (itemId > 0)
        {
            ClearItem();
            AddAwardItem(mRoot, itemId, 1);
        }
    }

    void ClearItem()
    {
        if (mRoot != null)
        {
            UITools.DestroyImmediateChildren(mRoot.transform);
        }
    }

    void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // Instantiates the size-96 award prefab as a child of root, activates it, fills it with
        // the id and count, and gives it root's layer.
        GameObject go = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.SIZE_96, itemId);
        if (go != null && root != null)
        {
            GameObject awardObject = NGUITools.AddChild(root.gameObject, go);
            if (awardObject != null)
            {
                awardObject.SetActive(true);

                BaseAward award = awardObject.GetComponent<BaseAward>();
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
    /// Hides both price slots and both name layouts; the owned tag, price grid and award icon keep
    /// their state.
    /// </summary>
    void ResetUI()
    {
        UITools.SetActive(mCoinObj, false);
        UITools.SetActive(mDiamondObj, false);
        UITools.SetActive(mNormalNameObj, false);
        UITools.SetActive(mTwoNameObj, false);
    }

    /// <summary>
    /// NGUI sends OnClick when this object's collider is tapped. Lucky packages and packages set
    /// the page's static default item id before ChangeState, so the id is already in place when the
    /// page switches; with no menu panel such clicks do nothing. Other props jump by item id, and
    /// ids unknown to BattlePropManager do nothing.
    /// </summary>
    void OnClick()
    {
        if (mStore != null)
        {
            BattleProp prop = BattlePropManager.GetInstance().GetData(mStore.ItemID);
            if (prop != null)
            {
                if (prop.ClassType == PropClassType.LuckyPackage)
                {
                    if (mMenuPanel != null)
                    {
                        StoreLuckyPackagePanel.defaultStoreItemID = mStore.ItemID;
                        mMenuPanel.ChangeState((int)StorePanelState.LuckyPackage);
                    }

                }
                else if (prop.ClassType == PropClassType.Package)
                {
                    if (mMenuPanel != null)
                    {
                        StorePackagePanel.defaultStoreItemID = mStore.ItemID;
                        mMenuPanel.ChangeState((int)StorePanelState.Package);
                    }

                }
                else
                {
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().OnJump(mStore.ItemID);
                }
            }
        }
    }
}
