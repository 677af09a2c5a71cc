/*
 * Shows a purchase prompt with a text label, a price display and a return button, and passes the
 * chosen price type to subscribers of onClickBuy. Widget references come from an
 * XDataBuyMessagePanel before base.Awake runs. Initialize hooks the return button and, if the
 * object is active, starts DelayInit. After the end of the frame, DelayInit fetches the
 * StorePriceDisplay, subscribes to its price clicks once and shows the stored diamond and coin
 * amounts. Show(content, diamond, coin) stores the amounts, then updates the display at once or
 * starts DelayInit if setup is unfinished.
 */
using UnityEngine;
using System.Collections;

namespace selneRo.Project.UIScript
{
    public class BuyMessagePanel : NGUIBasePanel
    {
        GameObject mPriceObj = null;
        GameObject mReturnBtn = null;
        UILabel mContentLb = null;

        bool mIsInitFinished = false;
        /// <summary>
        /// Prevents subscribing to onClickPrice twice when Initialize and Show both start DelayInit
        /// before it finishes.
        /// </summary>
        bool mIsInitEvent = false;

        int mDiamond = 0;
        int mCoin = 0;

        public event UnityEngine.Events.UnityAction<StorePriceDisplay.PriceType> onClickBuy
        {
            add { mOnClickBuyCallback += value; }
            remove { if (mOnClickBuyCallback != null)mOnClickBuyCallback -= value; }
        }

        UnityEngine.Events.UnityAction<StorePriceDisplay.PriceType> mOnClickBuyCallback;

        StorePriceDisplay mPrice = null;

        protected override void Awake()
        {
            XDataBuyMessagePanel xData = GetComponent<XDataBuyMessagePanel>();
            if (xData != null)
            {
                enabled = xData.enabled;
                mPriceObj = xData.price;
                mReturnBtn = xData.returnBtn;
                mContentLb = xData.content;
            }
            base.Awake();
        }

        protected override void OnDestroy()
        {
            if (mPrice != null)
            {
                // Unsubscribes so the price display no longer calls into this destroyed panel.
                mPrice.onClickPrice -= OnClickPrice;
            }
            base.OnDestroy();
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (mReturnBtn)
            {
                UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
            }

            // Starting a coroutine needs an active object, so an inactive panel leaves setup to a
            // later Show.
            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();
            if (mPriceObj)
            {
                mPrice = mPriceObj.GetComponent<StorePriceDisplay>();
            }
            if (mPrice != null)
            {
                if (!mIsInitEvent)
                {
                    mPrice.onClickPrice += OnClickPrice;
                    mIsInitEvent = true;
                }
                // Uses the amounts stored by the latest Show, or 0 and 0 if none has come yet.
                mPrice.ShowPrice(mDiamond, mCoin);
            }

            mIsInitFinished = true;
        }

        public void Show(string content, int diamond, int coin)
        {
            base.Show();

            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            mDiamond = diamond;
            mCoin = coin;
            if (mContentLb)
            {
                mContentLb.text = content;
            }

            if (mIsInitFinished)
            {
                if (mPrice != null)
                {
                    mPrice.ShowPrice(diamond, coin);
                }
            }
            else if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                //  Input.GetKeyDown(KeyCode.Escape)不能收到按下的事件，只有抬起的事件
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        }

        public override bool Hide()
        {
            // Clears the back-key registration made by Show.
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        void OnClickReturn(GameObject go)
        {
            Hide();
        }

        void OnClickPrice(StorePriceDisplay.PriceType type)
        {
            // Hides before notifying, so a buy handler that reopens the panel leaves it open.
            Hide();
            OnNotifyBuy(type);
        }

        void OnNotifyBuy(StorePriceDisplay.PriceType type)
        {
            if (mOnClickBuyCallback != null)
            {
                // Each subscriber gets the price type, in subscription order.
                foreach (UnityEngine.Events.UnityAction<StorePriceDisplay.PriceType> receiver in mOnClickBuyCallback.GetInvocationList())
                {
                    receiver(type);
                }
            }
        }
    }
}
