/*
 * Purchase panel for a single month card charge item. Show looks up the item's ChargeItemData by
 * config id; if the lookup fails, the panel stays hidden. Otherwise it shows the panel, fills in
 * the icon, description and price, and registers this instance for back-key handling. Initialize
 * wires the buy and close buttons by transform path and subscribes to the charge system's result
 * event, which OnDestroy unsubscribes. Buying, closing, the Escape back key and a charge result
 * all go through Hide, which removes the back-key registration.
 */
using UnityEngine;
using selneRo.DataManager;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    //月卡购买面板
    public class BuyMonthCardPanel : NGUIBasePanel
    {
        public UITexture sprMonthCardIcon;
        public UILabel lbMonthCardDesc;
        public UISprite sprPriceIcon;
        public UILabel lbMoneyPrice;

        /// <summary>
        /// Set in Show before the data lookup, so it holds the id even when the lookup fails.
        /// </summary>
        private int mCurCardConfigID;
        /// <summary>
        /// Filled by Show's lookup; the display and buy methods read it and assume Show succeeded.
        /// </summary>
        private ChargeItemData mCardData;

        public int CurCardConfigID
        {
            get { return this.mCurCardConfigID; }
            private set { this.mCurCardConfigID = value; }
        }

        protected override void Awake()
        {
            XDataBuyMonthCardPanel xdata = this.GetComponent<XDataBuyMonthCardPanel>();
            if (xdata != null)
            {
                this.enabled = xdata.enabled;
                this.sprMonthCardIcon = xdata.sprMonthCardIcon;
                this.lbMonthCardDesc = xdata.lbMonthCardDesc;
                this.sprPriceIcon = xdata.sprPriceIcon;
                this.lbMoneyPrice = xdata.lbMoneyPrice;
            }
            base.Awake();
        }

        public void Show(int chargeItemConfigId)
        {
            this.CurCardConfigID = chargeItemConfigId;
            // A failed lookup returns before the panel is shown, so nothing else is updated.
            if (!TSingleton<ChargeDataManager>.GetInstance().GetData(CurCardConfigID, out mCardData))
                return;

            Show();

            ShowMonthCardIcon();
            ShowMonthCardDesc();
            ShowMonthCardPrice();

            // Paired with ResetKeyCheck in Hide, so the back key is checked only while the panel
            // is open.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        }

        public override bool Hide() {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitEvent();
            // These child paths must exist under the panel; Find returns null for a missing path.
            UIEventListener.Get(_cachedTransform.Find("Animation/Content/Button").gameObject).onClick = OnClickBuy;
            UIEventListener.Get(_cachedTransform.Find("Animation/Content/ReturnButton/ReturnButton").gameObject).onClick = OnClickClose;
        }

        void InitEvent()
        {
            // Stays subscribed for the panel's lifetime, so every result the charge system raises
            // runs OnNotifyChargeResult until OnDestroy.
            TSingleton<ChargeSystem>.GetInstance().OnNotifyChargeResult += OnNotifyChargeResult;
        }
        void RemoveEvent()
        {
            TSingleton<ChargeSystem>.GetInstance().OnNotifyChargeResult -= OnNotifyChargeResult;
        }

        protected override void OnDestroy()
        {
            RemoveEvent();
            base.OnDestroy();
        }

        void ShowMonthCardIcon()
        {
            if (sprMonthCardIcon)
                sprMonthCardIcon.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.STORE_TEXTURE, this.mCardData.Icon);
        }

        void ShowMonthCardDesc()
        {
            if (lbMonthCardDesc)
                lbMonthCardDesc.text = string.Format("{0}", this.mCardData.ShortDesc);
        }

        void ShowMonthCardPrice()
        {
            float price = 0;
            // CASH reads DiamondPrice and GOLD reads GoldPrice, each with its own price icon. Any
            // other type shows price 0 and leaves the icon as it was.
            if (this.mCardData.PriceType == ChargePriceType.CASH)
            {
                price = this.mCardData.DiamondPrice;
                if (sprPriceIcon)
                    sprPriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon(UserData.USERDATETYPE.CHARGE);
            }
            else if (this.mCardData.PriceType == ChargePriceType.GOLD)
            {
                price = this.mCardData.GoldPrice;
                if (sprPriceIcon)
                    sprPriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon(UserData.USERDATETYPE.BINDCASH);
            }

            // Fractional prices use the ".0" format: 12.5 shows as "12.5", 0.5 as ".5", 12.34 as
            // "12.3". Whole prices such as 30 show as "30".
            if((price - Mathf.Floor(price)) > 0)
            {
                if (lbMoneyPrice)
                    lbMoneyPrice.text = price.ToString(".0");
            }
            else
            {
                if (lbMoneyPrice)
                    lbMoneyPrice.text = ((int)price).ToString();
            }
        }

        void OnClickBuy(GameObject go)
        {
            // Hides the panel before sending the request; the outcome arrives later through
            // OnNotifyChargeResult.
            Hide();
            if (this.mCardData.PriceType == ChargePriceType.CASH)
            {
                TSingleton<ChargeSystem>.GetInstance().RequestChargeByMoney(this.mCardData.ID, ChargePriceType.CASH);
            }
            else if (this.mCardData.PriceType == ChargePriceType.GOLD)
            {
                TSingleton<ChargeSystem>.GetInstance().RequestChargeByMoney(this.mCardData.ID, ChargePriceType.GOLD);
            }
        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
                OnClickClose(null);
        }

        void OnClickClose(GameObject go)
        {
            Hide();
        }

        private void OnNotifyChargeResult(int resultCode)
        {
            // Result code 0 shows success message 427; any other code is passed to the error
            // message display.
            Hide();
            if (resultCode == 0)//购买成功
            {
                TSingleton<UILogicManager>.GetInstance().ShowUIMessage(UIHelper.getString(427));
            }
            else
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(resultCode);
            }
        }
    }
}
