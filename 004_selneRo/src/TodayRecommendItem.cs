/*
 * Fills one store tile with an item's icon, its name or its skin-and-hero name pair, and either an
 * owned tag or its coin and diamond prices. Awake takes the icon texture and price grid from a
 * sibling XDataTodayRecommendItem component, then finds the child labels and objects by path.
 * ShowInfo relies on those references, so it is meant to run after Awake. It picks the price
 * fields by the item's sell type and the name layout by its belonging type. OnClick reuses the
 * item kept by ShowInfo to jump by its ItemID.
 */
using UnityEngine;
using selneRo.DataManager;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;
using selneRo.Project.Helper;

public class TodayRecommendItem : MonoBehaviour
{

    private UITexture mIconTex;
    private UIGrid mPriceGrid;
    private GameObject mCoinObj;
    private GameObject mDiamondObj;
    private UILabel mCoinCountLb;
    private UILabel mDiamondCountLb;

    private GameObject mNormalNameObj, mTwoNameObj;
    private UILabel mNormalNameLb, mSkinNameOfTwoLb, mHeroNameOfTwoLb;

    private UISprite mDiamondIcon;

    private GameObject mOwnTag;
    /// <summary>
    /// Last item passed to ShowInfo; OnClick reads it, and a null value means clicks do nothing.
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

    /// <summary>
    /// Without the XData component, mIconTex and mPriceGrid stay null, so InitComponent skips every
    /// price child lookup.
    /// </summary>
    private void InitXData()
    {
        XDataTodayRecommendItem xData = GetComponent<XDataTodayRecommendItem>();
        if (xData != null)
        {
            // The behaviour's own enabled state is copied from the XData component.
            enabled = xData.enabled;
            mIconTex = xData.icon;
            mPriceGrid = xData.priceGrid;
        }
    }

    private void InitComponent()
    {
        Transform trans = transform;

        if (mPriceGrid != null)
        {
            Transform transPrice = mPriceGrid.transform;
            mCoinObj = UITools.GetUIGameObject(transPrice, "Gold");
            mDiamondObj = UITools.GetUIGameObject(transPrice, "Diamond");
            // The Diamond object's own sprite is the currency icon that ShowPriceInfo swaps per
            // price type.
            mDiamondIcon = UITools.GetUIComponent<UISprite>(transPrice, "Diamond");

            mCoinCountLb = UITools.GetUIComponent<UILabel>(transPrice, "Gold/Label");
            mDiamondCountLb = UITools.GetUIComponent<UILabel>(transPrice, "Diamond/Label");

        }

        mNormalNameObj = UITools.GetUIGameObject(trans, "Name");
        mNormalNameLb = UITools.GetUIComponent<UILabel>(trans, "Name/Label");
        mTwoNameObj = UITools.GetUIGameObject(trans, "SkinName");
        mSkinNameOfTwoLb = UITools.GetUIComponent<UILabel>(trans, "SkinName/Skin");
        mHeroNameOfTwoLb = UITools.GetUIComponent<UILabel>(trans, "SkinName/Hero");

        mOwnTag = UITools.GetUIGameObject(trans, "Normal/Have");


    }

    public void ShowInfo(StoreItem store)
    {
        mStore = store;
        if (store == null)
        {
            ResetUI();
            return;
        }

        // An owned item shows the tag in place of the whole price grid.
        bool bOwned = StoreHelper.CheckShowOwned(mStore.Beloning, mStore.ItemID);
        if (bOwned)
        {
            UITools.SetActive(mOwnTag, true);
            UITools.SetActive(mPriceGrid, false);
        }
        else
        {
            UITools.SetActive(mOwnTag, false);
            UITools.SetActive(mPriceGrid, true);
            // Weekly discount items read both currencies from price slot 3, so at most one of the
            // two entries shows, e.g. ItemPriceType_3 DIAMOND with Price_3 50 hides coin and shows
            // diamond.
            if (mStore.SellsType == StoreItem.SellType.WeeklyDiscountStore)
            {
                bool bCoinTag = (mStore.ItemPriceType_3 == USERDATETYPE.COIN && mStore.Price_3 > 0);
                bool bCoinDiscount = mStore.GetDiscountPrice_3() != mStore.Price_3;

                ShowPriceInfo(bCoinTag, bCoinDiscount, USERDATETYPE.COIN, mStore.Price_3, mStore.GetDiscountPrice_3(), mCoinObj, null, mCoinCountLb);

                bool bDiamondTag = (mStore.ItemPriceType_3 == USERDATETYPE.DIAMOND && mStore.Price_3 > 0);
                bool bDiamondDiscount = store.GetDiscountPrice_3() != store.Price_3;

                ShowPriceInfo(bDiamondTag, bDiamondDiscount, USERDATETYPE.DIAMOND, mStore.Price_3, mStore.GetDiscountPrice_3(), mDiamondObj, mDiamondIcon, mDiamondCountLb);

            }
            else if (mStore.SellsType == StoreItem.SellType.Package)
            {
                // For packages the discount colour is chosen by whether BuyCount is 1, not by
                // price difference; coin comes from slot 2 and diamond from slot 1.
                bool bLimitNum = GameStoreStrategy.BuyCount(mStore.ID) == 1;
                bool bCoinTag = (mStore.ItemPriceType_2 == USERDATETYPE.COIN && mStore.Price_2 > 0);
                ShowPriceInfo(bCoinTag, bLimitNum, USERDATETYPE.COIN, mStore.Price_2, mStore.GetDiscountPrice_2(), mCoinObj, null, mCoinCountLb);

                bool bDiamondTag = (mStore.ItemPriceType_1 == USERDATETYPE.DIAMOND && mStore.Price_1 > 0);
                ShowPriceInfo(bDiamondTag, bLimitNum, USERDATETYPE.DIAMOND, mStore.Price_1, mStore.GetDiscountPrice_1(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }
            else
            {
                // Other items need a positive discounted price to show; slot 1 may be any
                // currency, shown in the diamond entry with its icon changed to match.
                bool bCoinTag = store.ItemPriceType_2 == USERDATETYPE.COIN && store.GetDiscountPrice_2() > 0;
                bool bCoinDiscount = store.GetDiscountPrice_2() != store.Price_2;
                ShowPriceInfo(bCoinTag, bCoinDiscount, USERDATETYPE.COIN, mStore.Price_2, mStore.GetDiscountPrice_2(), mCoinObj, null, mCoinCountLb);
                
                bool bDisplayTag = store.GetDiscountPrice_1() > 0;
                bool bDisplayDiscount = store.GetDiscountPrice_1() != store.Price_1;
                ShowPriceInfo(bDisplayTag, bDisplayDiscount, store.ItemPriceType_1, mStore.Price_1, mStore.GetDiscountPrice_1(), mDiamondObj, mDiamondIcon, mDiamondCountLb);
            }

            if (mPriceGrid)
            {
                // Re-lays out the grid after its entries were shown or hidden.
                mPriceGrid.Reposition();
            }
        }

        // Hero and weapon skins use the two-label layout; every other belonging type uses the
        // single name label.
        bool bDoubleNameTag = store.Beloning == StoreItem.BelongingType.HEROSKIN || store.Beloning == StoreItem.BelongingType.WEAPONSKIN;

        UITools.SetActive(mTwoNameObj, bDoubleNameTag);
        UITools.SetActive(mNormalNameObj, !bDoubleNameTag);

        if (bDoubleNameTag)
        {
            if (store.Beloning == StoreItem.BelongingType.HEROSKIN)
            {
                // Hero skin: skin name comes from skin data, hero name from the BattleProp of the
                // skin's HeroID.
                HeroSkinsData skinData = HeroSkinsDataManager.GetInstance().GetDataByID(store.ItemID);
                if (skinData != null)
                {
                    if (mSkinNameOfTwoLb)
                    {
                        mSkinNameOfTwoLb.text = skinData.Name;
                    }

                    int iUnitID = skinData.HeroID;
                    BattleProp tmpData = BattlePropManager.GetInstance().GetData(iUnitID);
                    if (tmpData != null && mHeroNameOfTwoLb)
                    {
                        mHeroNameOfTwoLb.text = tmpData.Name;
                    }
                }

                BaseAward.SetHeroSkinHead(mIconTex, store.ItemID);
            }
            else if (store.Beloning == StoreItem.BelongingType.WEAPONSKIN)
            {
                BattleProp data = BattlePropManager.GetInstance().GetData(store.ItemID);
                if (data != null && mSkinNameOfTwoLb)
                {
                    // Only this label goes through CheckLanguageString; the others take the name
                    // as is.
                    mSkinNameOfTwoLb.text = UITools.CheckLanguageString(mSkinNameOfTwoLb, data.Name);
                }
                // A weapon skin's hero line names the default hero that can use the weapon.
                int heroType = WeaponHelper.GetWeaponCanUseDefaultHeroID(store.ItemID);
                BattleProp tmpData = BattlePropManager.GetInstance().GetData(heroType);
                if (tmpData != null && mHeroNameOfTwoLb)
                {
                    mHeroNameOfTwoLb.text = tmpData.Name;
                }
                BaseAward.SetWeaponIcon(mIconTex, store.ItemID);
            }

        }
        else
        {
            // Single-name items take both name and hero head icon by ItemID.
            BattleProp data = BattlePropManager.GetInstance().GetData(store.ItemID);
            if (data != null && mNormalNameLb)
            {
                mNormalNameLb.text = data.Name;
            }

            BaseAward.SetHeroHeadIcon(mIconTex, store.ItemID);
        }

    }


    /// <summary>
    /// Hides the entry when bValid is false; otherwise sets the currency sprite and a coloured
    /// amount, e.g. bDiscount true with discountPrice 80 gives "[0fffe0]80[-]", false with price
    /// 100 gives "[d3d3d3]100[-]", where [-] ends the colour.
    /// </summary>
    private void ShowPriceInfo(bool bValid, bool bDiscount, USERDATETYPE priceType, int price, int discountPrice,
                                        GameObject tag, UISprite icon, UILabel count)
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
                count.text = string.Format("{0}[-]", bDiscount ? "[0fffe0]" + discountPrice : "[d3d3d3]" + price);
            }
        }
    }

    /// <summary>
    /// Clears prices, icon and names for a null item; the owned tag and price grid keep whatever
    /// state they had.
    /// </summary>
    private void ResetUI()
    {
        UITools.SetActive(mCoinObj, false);
        UITools.SetActive(mDiamondObj, false);

        if (mIconTex)
        {
            mIconTex.mainTexture = null;
        }

        UITools.SetActive(mNormalNameObj, false);
        UITools.SetActive(mTwoNameObj, false);

    }

    /// <summary>
    /// Uses the item kept by the last ShowInfo call, so an empty tile does not jump.
    /// </summary>
    private void OnClick()
    {
        if (mStore != null)
        {
            TSingleton<UIJumpStateManager>.GetInstance().OnJump(mStore.ItemID);
        }
    }
}
