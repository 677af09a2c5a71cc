/*
 * Drives one entry in the charge (top-up) list built by a DragPanelManager. UpdateItemInfo
 * receives a DynamicChargeData and switches between two layouts. The first is for Static products:
 * icon, effect, diamond amounts and buy limit. The second is for card-type products: texture,
 * description and day text. It also sets the price label, the background colour and a chocolate
 * tag. A buy click is routed by price type and channel. Real-money purchases go to the local
 * charge system or the platform manager's Purchase call. On the CHANNEL_YYB_M channel they first
 * raise a pre-purchase UI event, and the purchase itself starts when a matching success event
 * arrives. Game-money purchases open BuyMonthCardPanel.
 */
using UnityEngine;
using selneRo.DataManager;

namespace selneRo.Project.UIScript
{
    public class ChargeItem_UI : DragPanelItem
    {
        #region Public Serialization Field

        /// <summary>
        /// 第一种Item的内容根节点
        /// </summary>
        public GameObject                 objContent1;
        /// <summary>
        /// 第一种Item的图标
        /// </summary>
        public UISprite                    sprProductIcon;
        /// <summary>
        /// 第一种Item的获得钻石（无赠送数量）根节点
        /// </summary>
        public GameObject                 objDiamondRoot1;
        /// <summary>
        /// 第一种Item的获得钻石（无赠送数量）
        /// </summary>
        public UILabel                     lbDiamond1;
        /// <summary>
        /// 第一种Item的获得钻石（有赠送数量）根节点
        /// </summary>
        public GameObject                 objDiamondRoot2;
        /// <summary>
        /// 第一种Item的获得钻石（有赠送数量，钻石基础数量）
        /// </summary>
        public UILabel                     lbDiamond2_Num;
        /// <summary>
        /// 第一种Item的获得钻石（有赠送数量，赠送数量）
        /// </summary>
        public UILabel                     lbDiamond2_AddNum;
        /// <summary>
        /// 每日/每周限购
        /// </summary>
        public UILabel                     lbBuyLimit;
        /// <summary>
        /// 推荐
        /// </summary>
        public GameObject                 objRecommend;
        /// <summary>
        /// 第二种Item的内容根节点
        /// </summary>
        public GameObject                 objContent2;
        /// <summary>
        /// 第二种Item的卡片图标
        /// </summary>
        public UITexture                 sprCardIcon;
        /// <summary>
        /// 第二种Item的说明文字
        /// </summary>
        public UILabel                     lbCardDesc;
        /// <summary>
        /// 第二种Item的剩余天数
        /// </summary>
        public UILabel                     lbDayWord;
        /// <summary>
        /// 购买按钮，RMB（只有购买使用RMB按钮的产品才有按钮事件，渠道SDK不同，RMB方式购买流程不一致，在这里进行了RMB购买流程的统一封装，所有产品使用RMB购买都搓这个接口）
        /// </summary>
        public GameObject                 objRmbBuyButton;
        /// <summary>
        /// 购买按钮，游戏内货币（只有购买使用游戏内货币的产品才有按钮事件）
        /// </summary>
        public GameObject                 objGameMoneyBuyButton;
        /// <summary>
        /// 游戏内货币购买的相关货币的图标
        /// </summary>
        public UISprite                 sprPriceIcon;
        /// <summary>
        /// 游戏内货币购买的现实货币价格
        /// </summary>
        public UILabel                     lbRmbPrice;
        /// <summary>
        /// 游戏内货币购买的游戏内货币价格
        /// </summary>
        public UILabel                     lbMoneyPrice;
        /// <summary>
        /// 背景颜色组件，颜色表现通过服务器下发消息或者本地是否有月卡Buff后设置
        /// </summary>
        public UISprite                 sprBg;
        #endregion

        #region Private Field

        /// <summary>
        /// RMB符号表现文本组件
        /// </summary>
        private UILabel             lbRmbBuySign;
        /// <summary>
        /// 产品图标的光效父节点
        /// </summary>
        private Transform             mEffectRoot;
        /// <summary>
        /// 当前使用的数据
        /// </summary>
        private DynamicChargeData     mCurItemData;

        //松鼠党人体健康宣传道具设置（巧克力）
        private GameObject mChocolateTag;
        /// <summary>
        /// Label showing how many chocolates come with this product; it is only written when the
        /// chocolate tag is shown.
        /// </summary>
        private UILabel    mChocolateCountLb;
        #endregion

        #region Public Property

        /// <summary>
        /// Static table ID of the product currently shown, or 0 if UpdateItemInfo has not yet
        /// accepted any data.
        /// </summary>
        public int CurConfigId
        {
            get
            {
                if (mCurItemData == null)
                    return 0;
                return mCurItemData.StaticData.ID;
            }
        }
        #endregion
        
        #region Unity Call

        private void Awake()
        {
            // When an XDataChargeItem_UI is attached, every serialized reference is taken from it
            // and replaces the public fields. The chocolate tag and count label can only come from
            // here.
            XDataChargeItem_UI xData = GetComponent<XDataChargeItem_UI>();
            if (xData != null)
            {
                this.enabled                 = xData.enabled;
                objContent1                    = xData.objContent1;
                sprProductIcon                = xData.sprProductIcon;
                objDiamondRoot1                = xData.objDiamondRoot1;
                lbDiamond1                    = xData.lbDiamond1;
                objDiamondRoot2                = xData.objDiamondRoot2;
                lbDiamond2_Num                = xData.lbDiamond2_Num;
                lbDiamond2_AddNum            = xData.lbDiamond2_AddNum;
                lbBuyLimit                    = xData.lbBuyLimit;
                objRecommend                = xData.objRecommend;
                objContent2                    = xData.objContent2;
                sprCardIcon                    = xData.sprCardIcon;
                lbCardDesc                    = xData.lbCardDesc;
                lbDayWord                    = xData.lbDayWord;
                objRmbBuyButton                = xData.objRmbBuyButton;
                objGameMoneyBuyButton        = xData.objGameMoneyBuyButton;
                sprPriceIcon                = xData.sprPriceIcon;
                lbRmbPrice                    = xData.lbRmbPrice;
                lbMoneyPrice                = xData.lbMoneyPrice;
                sprBg                        = xData.sprBg;

                mChocolateTag = xData.chocolateTag;
                mChocolateCountLb = xData.chocolateCount;
            }

            Transform trans = transform;
            Transform tfChild = null;

            // Effect objects live as children of Content_1/Icon. UpdateItemInfo enables only the
            // child whose name equals the product's EffectName.
            mEffectRoot            = trans.Find("Content_1/Icon");
            if (objRmbBuyButton)
                UIEventListener.Get(objRmbBuyButton).onClick = OnClickBuy;
            if (objRmbBuyButton)
                tfChild                = objRmbBuyButton.transform.FindChild("Label");
            if (tfChild)
                lbRmbBuySign        = tfChild.GetComponent<UILabel>();

            if (objGameMoneyBuyButton)
                UIEventListener.Get(objGameMoneyBuyButton).onClick    = OnClickBuy;

            // Every item instance subscribes to the pre-purchase success event.
            // _OnNotifyYYBPrePurchaseProductSuc filters by product ID, so only the item that
            // started the purchase reacts.
            selneRo.GameLogic.UILogic.UILogicManager.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyYYBPrePurchaseProductSuc, _OnNotifyYYBPrePurchaseProductSuc);
            if (lbRmbBuySign)
            {
                // The currency symbol on the real-money button is chosen once, here. The three
                // listed channel types share one symbol, the CHANNEL_RALEWAY channel uses "NT$",
                // and all others use "￥" or "$" depending on ServerInfoManager.IsChina.
                if (ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_MYCARD_TW ||
                    ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_MYCARD_HK||
                    ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_MYCARD_HK2)
                    lbRmbBuySign.text = "₩";
                else if (ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_RALEWAY)
                {
                    lbRmbBuySign.text = "NT$";
                }
                else
                {
                    //侦测到中国区的时候，货币符号用￥，其他地区都用“$”
                    if (selneRo.Project.Assets.Scripts.DataManager.ServerInfoManager.Instance.IsChina == true)
                    {
                        lbRmbBuySign.text = "￥";
                    }
                    else
                    {
                        lbRmbBuySign.text = "$";
                    }
                }
            }
        }

        private void OnDestroy()
        {
            selneRo.GameLogic.UILogic.UILogicManager.Instance.RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyYYBPrePurchaseProductSuc, _OnNotifyYYBPrePurchaseProductSuc);
        }
        #endregion

        #region Protected Property

        public override string    GetItemType() { return "ChargeItem"; }
        #endregion


        #region Public Method

        public override void UpdateItemInfo(object data)
        {
            // Data of any other type, or null, is ignored. In that case the item keeps showing
            // whatever it showed before.
            DynamicChargeData dynamicData = data as DynamicChargeData;
            if (dynamicData == null)
                return;
            mCurItemData = dynamicData;

            float priceValue = 0f;
            if (mCurItemData.StaticData.PriceType == ChargePriceType.Rmb)
            {
                // RmbPrice is stored in hundredths and divided by 100 for display. For example,
                // 600 becomes 6.0 and 650 becomes 6.5. The order string in RequestBuyUsingRmb
                // sends the raw, undivided value.
                priceValue = (float)mCurItemData.StaticData.RmbPrice / 100f;
            }
            else if (mCurItemData.StaticData.PriceType == ChargePriceType.Diamond)
            {
                // Diamond and gold prices are used as stored. Only these two types also set the
                // currency icon, while the real-money button relies on the symbol set in Awake.
                priceValue = mCurItemData.StaticData.DiamondPrice;
                if (sprPriceIcon)
                    sprPriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon(selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.DT_DIAMOND);
            }
            else if (mCurItemData.StaticData.PriceType == ChargePriceType.Gold)
            {
                priceValue = mCurItemData.StaticData.GoldPrice;
                if (sprPriceIcon)
                    sprPriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon(selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.DT_SILVER);
            }

            // Exactly one buy button is active. The real-money button is shown for Rmb, and the
            // game-money button for every other price type.
            if (objRmbBuyButton)
                objRmbBuyButton.SetActive(mCurItemData.StaticData.PriceType == ChargePriceType.Rmb);
            if (objGameMoneyBuyButton)
                objGameMoneyBuyButton.SetActive(mCurItemData.StaticData.PriceType != ChargePriceType.Rmb);

            var lbPriceTextCompnent    = mCurItemData.StaticData.PriceType == ChargePriceType.Rmb ? lbRmbPrice : lbMoneyPrice;
            // A fractional part above zero keeps the decimal text. For example, 6.5 shows "6.5"
            // while 6.0 falls to the else branch and shows "6".
            if (priceValue - Mathf.Floor(priceValue) > 0)    // 这里如果是小数则显示小数
            {
                if(lbPriceTextCompnent && lbPriceTextCompnent)
                lbPriceTextCompnent.text = priceValue.ToString();
            }
            else                                            // 否则只显示数值的整数部分
            {
                if (lbPriceTextCompnent)
                    lbPriceTextCompnent.text = ((int)priceValue).ToString();
            }

            // Static products use the first layout. Any other chargeType, such as MonthCard, uses
            // the second layout.
            if (mCurItemData.StaticData.chargeType == ChargeType.Static)
            {
                if (objContent1)
                    objContent1.SetActive(true);
                if (objContent2)
                    objContent2.SetActive(false);

                if (objRecommend)
                    objRecommend.SetActive(mCurItemData.StaticData.Recommendation);

                if (sprProductIcon)
                {
                    sprProductIcon.spriteName = mCurItemData.StaticData.Icon;
                    // Asks the sprite to resize to its new sprite. DontRequireReceiver avoids an
                    // error if no component handles AdjustSize.
                    sprProductIcon.SendMessage("AdjustSize", SendMessageOptions.DontRequireReceiver);
                }

                if (mEffectRoot)
                {
                    for (int i = 0; i < mEffectRoot.childCount; ++i)
                    {
                        Transform eachChild = mEffectRoot.GetChild(i);
                        // Children are matched by exact name. If no child name equals EffectName,
                        // all effects end up hidden.
                        eachChild.gameObject.SetActive(mCurItemData.StaticData.EffectName == eachChild.name);
                    }
                }
                if (mCurItemData.IsLimitedItem)
                {
                    if (lbBuyLimit)
                    {
                        lbBuyLimit.cachedGameObject.SetActive(true);
                        // The limit text is built from UI string 435, then the remaining purchase
                        // count, then UI string 436.
                        lbBuyLimit.text = string.Format("{0}{1}{2}", UIHelper.getString(435), mCurItemData.CurCanBuyTime, UIHelper.getString(436));
                    }
                }
                else
                {
                    if (lbBuyLimit)
                    {
                        lbBuyLimit.cachedGameObject.SetActive(false);
                    }
                }

                // A bonus of zero or less uses the single-amount root. A positive bonus uses the
                // second root with base and bonus shown separately; for example, NormalCredit 60
                // and RealAddCredit 6 show "60" and "6".
                if (mCurItemData.RealAddCredit <= 0)
                {
                    if (objDiamondRoot1)
                        objDiamondRoot1.SetActive(true);
                    if(objDiamondRoot2)
                        objDiamondRoot2.SetActive(false);
                    if(lbDiamond1)
                        lbDiamond1.text = mCurItemData.StaticData.NormalCredit.ToString();
                }
                else
                {
                    if (objDiamondRoot1)
                        objDiamondRoot1.SetActive(false);
                    if (objDiamondRoot2)
                        objDiamondRoot2.SetActive(true);
                    if (lbDiamond2_Num)
                        lbDiamond2_Num.text = mCurItemData.StaticData.NormalCredit.ToString();
                    if (lbDiamond2_AddNum)
                        lbDiamond2_AddNum.text = mCurItemData.RealAddCredit.ToString();
                }
            }
            else
            {
                // The second layout is used for card-type products. The diamond, limit and
                // recommend objects are left as they were, since their parent content root is
                // hidden.
                if (objContent1)
                    objContent1.SetActive(false);
                if (objContent2)
                    objContent2.SetActive(true);

                if (sprCardIcon)
                {
                    // The card picture is loaded as a texture from the CHARGE resource type by the
                    // product's Icon name, rather than as an atlas sprite.
                    sprCardIcon.mainTexture = selneRo.Project.Assets.Scripts.UIDataManager.TextureResMgr.Instance.GetTexture(selneRo.Project.Assets.Scripts.UIDataManager.TextureResType.CHARGE, mCurItemData.StaticData.Icon);
                }

                if (lbDayWord)
                {
                    // The day text is only written for MonthCard products. For other card types
                    // the label keeps its previous text.
                    if (mCurItemData.StaticData.chargeType == ChargeType.MonthCard)
                        lbDayWord.text = cybeZo.TSingleton<selneRo.DataManager.UIString.UIStringDataManager>.GetInstance().GetString(282);
                }

                if (mEffectRoot)
                {
                    for (int i = 0; i < mEffectRoot.childCount; ++i)
                    {
                        Transform eachChild = mEffectRoot.GetChild(i);
                        // Card products show no icon effects, so every effect child is switched
                        // off.
                        eachChild.gameObject.SetActive(false);
                    }
                }

                if (lbCardDesc)
                    lbCardDesc.text = mCurItemData.StaticData.Description;
            }
            // 这里是根据背景颜色设置背景底图的颜色
            if (sprBg)
                sprBg.color = mCurItemData.BgColor;

                // 腹黑巧克力，判断哪些商品允许赠送巧克力
                if (cybeZo.TSingleton<selneRo.GameLogic.Others.CorpsSystem.AfreecaMgr>.GetInstance().enabled)
                {
                    // 可以
                    if (cybeZo.TSingleton<selneRo.GameLogic.Others.CorpsSystem.AfreecaMgr>.GetInstance().HasChocolate(mCurItemData.StaticData.ID))
                    {
                        // The chocolate tag is shown only when the AfreecaMgr singleton is enabled
                        // and reports chocolate for this product ID. The count label is refreshed
                        // only in that case.
                        UITools.SetActive(mChocolateTag, true);
                        // 设置
                        if (mChocolateCountLb)
                            mChocolateCountLb.text = cybeZo.TSingleton<selneRo.GameLogic.Others.CorpsSystem.AfreecaMgr>.GetInstance().GetChocolateCount(mCurItemData.StaticData.ID).ToString();
                    }
                    else
                    {
                        // 隐藏
                        UITools.SetActive(mChocolateTag, false);
                    }
                }
                else
                {
                    UITools.SetActive(mChocolateTag, false);
                }
        }


        #endregion


        #region Events

        private void OnClickBuy(GameObject go)
        {
            // The purchase path depends on the current data's price type. This needs
            // UpdateItemInfo to have stored data before any click.
            if (mCurItemData.StaticData.PriceType == ChargePriceType.Rmb)
            {
                if (ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_YYB_M)
                {
                    // On CHANNEL_YYB_M the purchase is not started here. Only the pre-purchase
                    // request event is raised; RequestBuyUsingRmb runs later from
                    // _OnNotifyYYBPrePurchaseProductSuc.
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
        #endregion

        #region Private Method

        /// <summary>
        /// 请求购买预处理（仅对应YYB增强版,也就是说是腾讯渠道,此时在这里发送协议ConsumeOutMsg_T）
        /// </summary>
        private void RequestYYBPrePurchaseProduct()
        {
            // Records which product is being bought. The success handler compares against this ID,
            // so only this item continues the purchase.
            ThirdPtfMgr.Instance.CurPurchaseProId = mCurItemData.StaticData.ID;
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestYYBPrePurchaseProductNtf, mCurItemData.StaticData.ID);
        }

        /// <summary>
        /// 请求购买道具
        /// </summary>
        private void RequestBuyUsingRmb()
        {
            if (mCurItemData != null)
            {
                if (ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_LOCAL)
                {
                    // LOCAL暂时使用本地充值接口
                    cybeZo.TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().RequestCharge(mCurItemData.StaticData.ID);
                }
                else
                {
                    //主要的渠道流程
                    string strOrderParams = "";
                    // Builds a comma-separated order string in this order: table ID, raw RmbPrice,
                    // ProductID, server id, character id, product name, character name, then the
                    // name of the currently selected server.
                    strOrderParams += mCurItemData.StaticData.ID.ToString();
                    strOrderParams += ",";
                    strOrderParams += mCurItemData.StaticData.RmbPrice.ToString();
                    strOrderParams += ",";
                    strOrderParams += mCurItemData.StaticData.ProductID;
                    strOrderParams += ",";
                    strOrderParams += selneRo.Project.Assets.Scripts.DataManager.UserData.Instance.serverId.ToString();
                    strOrderParams += ",";
                    strOrderParams += selneRo.Project.Assets.Scripts.DataManager.UserData.Instance.charId.ToString();
                    strOrderParams += ",";
                    strOrderParams += mCurItemData.StaticData.Name;
                    strOrderParams += ",";
                    strOrderParams += selneRo.Project.Assets.Scripts.DataManager.UserData.Instance.charName;
                    strOrderParams += ",";
                    strOrderParams += selneRo.RemoteScript.DataMgr.RemoteDataMgr.Instance.GetServerNameByIndex(selneRo.RemoteScript.DataMgr.RemoteDataMgr.Instance.CurrentSelectServerIndex.Value);
                    Debug.Log("purchase:" + strOrderParams);
                    // The product's table ID is stored on the platform manager before Purchase
                    // receives the order string.
                    ThirdPtfMgr.Instance.m_chargeitem = mCurItemData.StaticData.ID;
                    ThirdPtfMgr.Instance.Purchase(strOrderParams);
                }
            }
        }

        private void RequestBuyUsingGameMoney()
        {
            // Game-money purchases open BuyMonthCardPanel and show it with this item's table ID,
            // which is 0 if no data was ever set.
            BuyMonthCardPanel getPanel = PlayerUIManager.UIManager.Instance.GetPanel<BuyMonthCardPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BuyMonthCardPanel"], true);
            getPanel.Show(CurConfigId);
        }

        /// <summary>
        /// YYB增强版预支付通知成功的事件
        /// </summary>
        /// <param name="param"></param>
        private void _OnNotifyYYBPrePurchaseProductSuc(object param)
        {
            // 有不是当前购买的产品发送消息，不处理
            if(ThirdPtfMgr.Instance.CurPurchaseProId != mCurItemData.StaticData.ID)
            {
                return;
            }

            // The real-money purchase continues only on CHANNEL_YYB_M. On any other channel the
            // event is just logged as an error.
            if (ThirdPtfMgr.Instance.GetChannelType() == (uint)ThirdPtfMgr.ChannelType.CHANNEL_YYB_M)
            {
                //yyb增强版处理
                RequestBuyUsingRmb();
            }
            else
            {
                Debug.LogError("_OnNotifyYYBPrePurchaseProductSuc only for yyb");
            }
        }
        #endregion
    }
}
