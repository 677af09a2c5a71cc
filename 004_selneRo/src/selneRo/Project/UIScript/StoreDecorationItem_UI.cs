/*
 * Drives one shape-frame entry in the store list. Awake takes its widget references from an
 * XDataStoreDecorationItem_UI on the same object when one exists, hooks up the BuyButton child,
 * and packs the name label, frame texture and effect root into a ShapeFrameDisplay.Param.
 * UpdateItemInfo keeps the item and has ShapeFrameDisplay fill those widgets by item ID. While the
 * item's sale window is open, Update refreshes the remaining-time label about once a second. Once
 * the window has closed, Update hides that label and redraws the price through UpdateOwnState.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
namespace selneRo.Project.UIScript
{
    public class StoreDecorationItem_UI : StoreItem_UI
    {
        private const float REFRESH_INTERVAL = 1f;

        private ShapeFrameDisplay.Param mShapeFrameParam;

        public UILabel lbDecorationName;

        public UITexture texHeadFrame;

        public GameObject objEffectRoot;

        public StoreItemPriceInfo priceDisplay;

        public GameObject discountTime;

        public GameObject objOwnedMark;

        private bool mTimeActive = true;

        private BoxCollider mCollider;

        private StoreItem mStoreItem;

        private float mCurWaitTime;

        protected override void Awake()
        {
            XDataStoreDecorationItem_UI xDataStoreDecorationItem_UI = base.GetComponent<XDataStoreDecorationItem_UI>();
            // The copy runs before base.Awake, so these fields are already filled when the base
            // Awake runs. Without the component, the inspector values stay.
            if (xDataStoreDecorationItem_UI != null)
            {
                base.enabled = xDataStoreDecorationItem_UI.enabled;
                lbDecorationName = xDataStoreDecorationItem_UI.lbDecorationName;
                texHeadFrame = xDataStoreDecorationItem_UI.texHeadFrame;
                objEffectRoot = xDataStoreDecorationItem_UI.objEffectRoot;
                objOwnedMark = xDataStoreDecorationItem_UI.objOwnedMark;
                discountTime = xDataStoreDecorationItem_UI.discountTime;
                objDiscountTag = xDataStoreDecorationItem_UI.objDiscountTag;
                objNewTag = xDataStoreDecorationItem_UI.objNewTag;
                objTimeTag = xDataStoreDecorationItem_UI.objTimeTag;
                moveInAnim = xDataStoreDecorationItem_UI.moveInAnim;
                // Takes the StoreItemPriceInfo from the same GameObject that the XData component's
                // priceDisplay sits on, so that reference must be set on the XData component.
                priceDisplay = xDataStoreDecorationItem_UI.priceDisplay.gameObject.GetComponent<StoreItemPriceInfo>();
            }
            base.Awake();
            mCollider = base.GetComponent<BoxCollider>();
            Transform buyButton = transform.Find("Animation/BuyButton");
            if ((bool)buyButton)
            {
                UIEventListener.Get(buyButton.gameObject).onClick = OnClickBuy;
            }
            // Built after the copy above, so it holds the copied widget references. ShowFrameInfo
            // in UpdateItemInfo writes through it.
            mShapeFrameParam = new ShapeFrameDisplay.Param
            {
                lbDecorationName = lbDecorationName,
                texHeadFrame = texHeadFrame,
                objEffectRoot = objEffectRoot
            };
        }

        private void Update()
        {
            if (mStoreItem == null)
            {
                return;
            }
            // The countdown runs only inside the sale window, meaning the begin time has passed
            // and the end time has not. The counter must pass 1 second strictly: at a steady 0.02
            // s per frame it crosses on roughly the 51st frame, then restarts at zero and drops
            // the excess.
            if (!GameLogic.GameHallLogic.StoreHelper.HasExpire(mStoreItem.EndTime) && GameLogic.GameHallLogic.StoreHelper.HasExpire(mStoreItem.BeginTime))
            {
                mCurWaitTime += Time.deltaTime;
                if (mCurWaitTime > 1f)
                {
                    mCurWaitTime = 0f;
                    UpdateTimeDisplay();
                }
            }
            else if (discountTime.activeSelf)
            {
                // Outside the window, the label is hidden only on a frame where it is still
                // active, and the price is then redrawn once. After that, later frames skip both
                // steps.
                discountTime.SetActive(false);
                UpdateOwnState();
            }
        }

        private void UpdateTimeDisplay()
        {
            // Only these four sell types show a countdown. Any other type hides the label.
            if (mStoreItem.SellsType == StoreItem.SellType.LimitDiscount || mStoreItem.SellsType == StoreItem.SellType.RandomDiscount || mStoreItem.SellsType == StoreItem.SellType.Discount || mStoreItem.SellsType == StoreItem.SellType.TimeLimited)
            {
                discountTime.SetActive(true);
                Transform labelTransform = discountTime.transform.FindChild("Label");
                string remainTime = string.Empty;
                // If GetBuyRemainTimeString's text has a line break, the line breaks are stripped
                // from GetBuyRemainTimeString2's text. Otherwise GetBuyRemainTimeString2's text is
                // used unchanged.
                remainTime = ((!GameLogic.GameHallLogic.StoreHelper.GetBuyRemainTimeString(mStoreItem.EndTime).Contains("\n")) ? GameLogic.GameHallLogic.StoreHelper.GetBuyRemainTimeString2(mStoreItem.EndTime) : GameLogic.GameHallLogic.StoreHelper.GetBuyRemainTimeString2(mStoreItem.EndTime).Replace("\n", string.Empty));
                if (labelTransform != null)
                {
                    labelTransform.GetComponent<UILabel>().text = remainTime;
                }
            }
            else
            {
                discountTime.SetActive(false);
            }
        }

        public override string GetItemType()
        {
            return "StoreDecorationItem";
        }

        private void OnClickBuy(GameObject go)
        {
            if (CurStoreItem != null)
            {
                StoreMenuPanel.CallBuyItemPanel(CurStoreItem.Beloning, CurStoreItem.ItemID, CurStoreItem.ID);
            }
        }

        public override void UpdateItemInfo(object data)
        {
            base.UpdateItemInfo(data);
            if (CurStoreItem == null)
            {
                return;
            }
            // A data object that is not a StoreItem leaves mStoreItem null, which keeps Update
            // idle.
            mStoreItem = data as StoreItem;
            ShapeFrameDisplay.ShowFrameInfo(mShapeFrameParam, CurStoreItem.ItemID);
        }

        protected override void UpdateOwnState()
        {
            if (CurStoreItem == null)
            {
                return;
            }
            if ((bool)priceDisplay)
            {
                // The price is always shown under the SHAPE_FRAME category, whatever the item's
                // own Beloning value is.
                priceDisplay.ShowPriceInfo(StoreItem.BelongingType.SHAPE_FRAME, CurStoreItem.ItemID);
            }
        }
    }
}
