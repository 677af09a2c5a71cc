/*
 * Shows one month-card style product in the store list and starts its purchase. StoreCardPanel
 * passes each item a DynamicChargeData through ShowInfo. ShowInfo chooses between the game-money
 * button and the real-currency button, then fills in price, icon, description and background. A
 * click is routed by price type and channel: game money opens BuyMonthCardPanel, and real currency
 * either charges locally or sends a comma-joined payment string to ThirdPtfMgr. On the YYB Android
 * channel the purchase takes two steps: a pre-purchase request is raised as a UI event, and the
 * matching success event brings control back into RequestBuyUsingRmb.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo;
using selneRo.DataManager;
using selneRo.Project.Helper;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.RemoteScript.DataMgr;
using selneRo.Project.UIScript;

public class StoreCardItem : MonoBehaviour
{
    private UITexture mIconTex;
    private UILabel mDescLb;
    private UILabel mDayWordLb;
    private UISprite mBgSp;
    private GameObject mBuyBtn;
    private UISprite mMoneyIcon;
    private UILabel mPriceLb;

    //rmb部分
    private GameObject mRmbBuyBtn;
    /// <summary>
    /// Parts of the real-currency button: the type label holds a currency symbol chosen once in
    /// InitComponent, and the price label holds the value written by ShowInfo.
    /// </summary>
    private UILabel mRmbTypeLb;
    private UILabel mRmbPriceLb;

    /// <summary>
    /// Product shown by this item; it stays null until ShowInfo is called, and the Request methods
    /// do nothing while it is null.
    /// </summary>
    private DynamicChargeData mData;

    private void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        // Undoes the registration made in Init, so the pre-purchase notification no longer reaches
        // this item once it is destroyed.
        UILogicManager.Instance.RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnNotifyYYBPrePurchaseProductSuccess, _OnNotifyYYBPrePurchaseProductSuc);
    }

    private void Init()
    {
        // XData references are copied first because InitComponent looks up the day label under
        // mIconTex.
        InitXData();
        InitComponent();        

        // Every card registers for the same success event; _OnNotifyYYBPrePurchaseProductSuc
        // filters by product ID so that only the clicked card acts on it.
        UILogicManager.Instance.AddEventListener(UILogicEventDefine.EUILogicEvent.OnNotifyYYBPrePurchaseProductSuccess, _OnNotifyYYBPrePurchaseProductSuc);
    }

    private void InitXData()
    {
        // Copies the enabled state and the icon and description references wired on
        // XDataStoreCardItem; without that component they stay null and ShowInfo skips them.
        XDataStoreCardItem UIRoot = GetComponent<XDataStoreCardItem>();
        if (UIRoot != null)
        {
            this.enabled = UIRoot.enabled;
            this.mIconTex = UIRoot.icon;
            this.mDescLb = UIRoot.desc;

        }
    }

    private void InitComponent()
    {
        Transform root = transform;

        if (mIconTex)
        {
            mDayWordLb = UITools.GetUIComponent<UILabel>(mIconTex.cachedTransform, "Label");
        }

        mBgSp = UITools.GetUIComponent<UISprite>(root, "Bg");

        // Both buttons are optional children; each one found gets OnClickBuy, which picks the
        // payment path from the data rather than from which button was pressed.
        Transform tmpTransform = root.Find("BuyButtonPrecious");
        if (tmpTransform)
        {
            mBuyBtn = tmpTransform.gameObject;
            UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;

            mMoneyIcon = UITools.GetUIComponent<UISprite>(tmpTransform, "Precious");
            mPriceLb = UITools.GetUIComponent<UILabel>(tmpTransform, "Price");
        }

        tmpTransform = root.Find("BuyButton");
        if (tmpTransform)
        {
            mRmbBuyBtn = tmpTransform.gameObject;
            UIEventListener.Get(mRmbBuyBtn).onClick = OnClickBuy;

            mRmbTypeLb = UITools.GetUIComponent<UILabel>(tmpTransform, "Label");
            mRmbPriceLb = UITools.GetUIComponent<UILabel>(tmpTransform, "Price");
        }

        if (mRmbTypeLb)
        {
            // The currency symbol is chosen by channel first and by server region only when none
            // of the listed channels match; it is set here once and ShowInfo does not refresh it.
            if (ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_TAIWAN_MM
                || ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_TAIWAN_GASH
                || ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_TAIWAN_ONESTORE)
            {
                mRmbTypeLb.text = "₩";
            }
            else if (ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_TAIWAN_WR)
            {
                mRmbTypeLb.text = "NT$";
            }
            else if (ServerInfoManager.Instance.IsChina)
            {
                mRmbTypeLb.text = "￥";
            }
            else
            {
                mRmbTypeLb.text = "$";
            }
        }
    }

    public void ShowInfo(DynamicChargeData info)
    {
        mData = info;

        if (mData != null)
        {
            // The price is normalised to a float so every price type shares the formatting below;
            // RmbPrice is divided by 100, so 1299 becomes 12.99.
            float tmpPrice = 0;

            if (mData.StaticData.PriceType == ChargePriceType.RMB)
            {
                tmpPrice = (float)mData.StaticData.RmbPrice/100f;
            }
            else if (mData.StaticData.PriceType == ChargePriceType.DIAMOND)
            {
                tmpPrice = mData.StaticData.DiamondPrice;
                if (mMoneyIcon)
                {
                    mMoneyIcon.spriteName = EnumHelper.MoneyIcon(UserData.USERDATETYPE.DIAMOND);
                }
            }
            else if (mData.StaticData.PriceType == ChargePriceType.GOLD)
            {
                tmpPrice = mData.StaticData.GoldPrice;
                if (mMoneyIcon)
                {
                    mMoneyIcon.spriteName = EnumHelper.MoneyIcon(UserData.USERDATETYPE.GOLD);
                }
            }

            // Only one of the two buttons is shown: the game-money button for any non-RMB type,
            // and the RMB button only for RMB.
            if (mBuyBtn)
            {
                mBuyBtn.SetActive(mData.StaticData.PriceType != ChargePriceType.RMB);
            }
            if (mRmbBuyBtn)
            {
                mRmbBuyBtn.SetActive(mData.StaticData.PriceType == ChargePriceType.RMB);
            }

            UILabel lbPrice = mData.StaticData.PriceType != ChargePriceType.RMB ? mPriceLb : mRmbPriceLb;
            // Whole prices drop the decimal part, so 6.0 shows as 6, while 12.99 keeps its
            // fraction and shows as 12.99.
            if (tmpPrice - Mathf.Floor(tmpPrice) > 0)
            {
                if (lbPrice && lbPrice)
                {
                    lbPrice.text = tmpPrice.ToString();
                }
            }
            else
            {
                if (lbPrice)
                {
                    lbPrice.text = ((int)tmpPrice).ToString();
                }
            }

            if (mIconTex)
            {
                mIconTex.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.COMMON, mData.StaticData.Icon);
            }

            // The day label is written only for MONTH_CARD products; for any other type its text
            // is left unchanged.
            if (mDayWordLb)
            {
                if (mData.StaticData.chargeType == ChargeType.MONTH_CARD)
                {
                    mDayWordLb.text = UIStringHelper.GetUIStringInfo(282);
                }
            }

            if (mDescLb)
            {
                mDescLb.text = mData.StaticData.Description;
            }

            if (mBgSp)
            {
                mBgSp.color = mData.BgColor;
            }
        }
    }

    private void OnClickBuy(GameObject go)
    {
        // Dispatch is by the product's price type: RMB goes through the platform, with the
        // pre-purchase step first on YYB Android, and anything else spends in-game currency.
        if (mData.StaticData.PriceType == ChargePriceType.RMB)
        {
            if (ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_YYB_ANDROID)
            {
                RequestYYBPrePurchaseProduct();
            }
            else
            {
                RequestBuyUsingRmb();
            }
        }
        else
        {
            RequestBuyUsingGameMoney();
        }
    }

    //请求yyb预请求购买物品
    private void RequestYYBPrePurchaseProduct()
    {
        if (mData != null)
        {
            // The product ID is stored on ThirdPtfMgr before the event is raised so that the later
            // success notification can be matched back to this card.
            ThirdPtfMgr.Instance.CurPurchaseProId = mData.StaticData.ID;

            UILogicManager.Instance.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.OnRequestYYBPrePurchaseProduct, mData.StaticData.ID);
        }
    }

    //通过人名币购买
    private void RequestBuyUsingRmb()
    {
        if (mData != null)
        {
            // With the channel at THIRD_PTF_NONE the charge goes straight to ChargeSystem; any
            // other channel receives a payment string through ThirdPtfMgr.
            if (ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_NONE)
            {
                //本地
                ChargeSystem.GetInstance().RequestCharge(mData.StaticData.ID);
            }
            else
            {
                //微端支付
                string strPayInfo = "";
                // Fields are joined with commas in a fixed order: ID, raw RmbPrice (not divided by
                // 100), ProductID, server ID, character ID, product name, character name, server
                // name.
                strPayInfo += mData.StaticData.ID.ToString();
                strPayInfo += ",";
                strPayInfo += mData.StaticData.RmbPrice.ToString();
                strPayInfo += ",";
                strPayInfo += mData.StaticData.ProductID;
                strPayInfo += ",";
                strPayInfo += UserData.GetInstance().serverId.ToString();
                strPayInfo += ",";
                strPayInfo += UserData.GetInstance().charId.ToString();
                strPayInfo += ",";
                strPayInfo += mData.StaticData.Name;
                strPayInfo += ",";
                strPayInfo += UserData.GetInstance().charName;
                strPayInfo += ",";
                strPayInfo += RemoteDataMgr.GetInstance().GetServerNameByIndex(cybeZo.TSingleton<RemoteDataMgr>.GetInstance().CurrentSelectServerIndex.Value);

                Debug.Log("purchase:" + strPayInfo);
                // m_chargeitem is set just before Purchase, so ThirdPtfMgr already holds the
                // product ID when the platform purchase starts.
                ThirdPtfMgr.Instance.m_chargeitem = mData.StaticData.ID;
                ThirdPtfMgr.Instance.Purchase(strPayInfo);
            }
        }
    }

    //通过游戏内货币购买
    private void RequestBuyUsingGameMoney()
    {
        if (mData != null)
        {
            // Game-money purchases go through BuyMonthCardPanel, which receives only the product
            // ID; this method does no currency check of its own.
            BuyMonthCardPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<BuyMonthCardPanel>(UIPrefabManager.UIDefine["BuyMonthCardPanel"]);
            panel.Show(mData.StaticData.ID);
        }
    }

    private void _OnNotifyYYBPrePurchaseProductSuc(object param)
    {
        if (mData != null)
        {
            // The event reaches every listening card; any card whose product is not the one last
            // requested returns here.
            if (ThirdPtfMgr.Instance.CurPurchaseProId != mData.StaticData.ID)
            {
                return;
            }

            // Only the YYB Android channel goes on to the real purchase; on any other channel the
            // notification is logged as an error and ignored.
            if (ThirdPtfMgr.Instance.GetChannelType() == (int)ThirdPtfLocationType.THIRD_PTF_YYB_ANDROID)
            {
                RequestBuyUsingRmb();
            }
            else
            {
                Debug.LogError("_OnNotifyYYBPrePurchaseProductSuc only for yyb");
            }
        }
    }
}
