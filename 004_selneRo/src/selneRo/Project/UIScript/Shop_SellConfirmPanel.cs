/*
 * Confirmation dialog shown when an item is sold in the shop. Show fills in the icon, frame and
 * sell price, stores the OK callback, and unticks the checkbox. OK runs the callback, sets
 * BattleShopManager.NeedCheckSellDiamondItem to the opposite of the checkbox, and hides the panel.
 * Cancel only hides it. Hide drops the stored callback, and destroying the panel sets the flag
 * back to true. Awake copies the widget references from the data component before base.Awake, and
 * Initialize wires the two buttons.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.GameLogic.Store.BattleShop;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;

namespace selneRo.Project.UIScript
{
    // 商店界面出售道具时点击出售按钮的确认界面

    public class Shop_SellConfirmPanel : NGUIBasePanel{
        public GameObject objOKButton;
        public GameObject objCancelButton;
        public UISprite sprItemIcon;
        public UISprite sprFrameIcon;
        public UILabel lbSellPrice;
        public UIToggle checkMark;

        /// <summary>
        /// The callback is held only from Show until Hide, so a later OK without a fresh Show runs
        /// nothing.
        /// </summary>
        private UnityEngine.Events.UnityAction mOnClickOK;

        protected override void Awake()
        {
            XDataShop_SellConfirmPanel data = GetComponent<XDataShop_SellConfirmPanel>();
            if(data != null)
            {
                objOKButton = data.objOKButton;
                objCancelButton = data.objCancelButton;
                sprItemIcon = data.sprItemIcon;
                sprFrameIcon = data.sprFrameIcon;
                lbSellPrice = data.lbSellPrice;
                checkMark = data.checkMark;
            }
            base.Awake();
        }

        /// <summary>
        /// The buttons are wired after base initialization. Assigning onClick replaces any handler
        /// already on the listener.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitButtonEvent();
        }

        /// <summary>
        /// 初始化按钮
        /// </summary>
        private void InitButtonEvent()
        {
            // The bool cast uses Unity's object check, so a missing or destroyed button is left
            // unwired.
            if ((bool)objOKButton)
            {
                UIEventListener.Get(objOKButton).onClick = OnClickOK;
            }
            if ((bool)objCancelButton)
            {
                UIEventListener.Get(objCancelButton).onClick = OnClickCancel;
            }
        }

        /// <summary>
        /// Putting the flag back to true here means the checkbox choice lasts only while the panel
        /// exists.
        /// </summary>
        protected override void OnDestroy()
        {
            TSingleton<BattleShopManager>.GetInstance().NeedCheckSellDiamondItem = true;
            base.OnDestroy();
        }

        /// <summary>
        /// The checkbox is unticked on every Show, so each confirmation starts from the default of
        /// checking again.
        /// </summary>
        public void Show(ShopItemData shopItemData, UnityEngine.Events.UnityAction onClickOK)
        {
            base.Show();
            ShowItemInfo(shopItemData);
            mOnClickOK = onClickOK;
            checkMark.value = false;
        }

        public override bool Hide()
        {
            mOnClickOK = null;
            return base.Hide();
        }

        /// <summary>
        /// 展示物品信息
        /// </summary>
        private void ShowItemInfo(ShopItemData shopItemData)
        {
            // Null data or an unknown prop returns early, leaving the icon and price text from the
            // previous Show in place.
            if (null == shopItemData)
            {
                return;
            }
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(shopItemData.ID);
            if (null == prop)
            {
                return;
            }
            if (sprItemIcon != null)
            {
                sprItemIcon.spriteName = prop.Icon;
            }
            if (shopItemData != null && sprFrameIcon != null)
            {
                // An empty frame name hides the frame sprite instead of assigning a name to it.
                if (string.IsNullOrEmpty(shopItemData.FrameIcon))
                {
                    sprFrameIcon.enabled = false;
                }
                else
                {
                    sprFrameIcon.enabled = true;
                    sprFrameIcon.spriteName = shopItemData.FrameIcon;
                }
            }

            lbSellPrice.text = shopItemData.SellGoldPrice.ToString();
        }

        /// <summary>
        /// 点击确定回调函数
        /// </summary>
        private void OnClickOK(GameObject go)
        {
            if(mOnClickOK != null)
            {
                mOnClickOK();
            }
            // The callback runs first. A ticked box then sets the flag to false and an unticked
            // box sets it to true, before the panel hides.
            TSingleton<BattleShopManager>.GetInstance().NeedCheckSellDiamondItem = !checkMark.value;
            Hide();
        }

        /// <summary>
        /// 点击取消回调函数
        /// </summary>
        private void OnClickCancel(GameObject go)
        {
            Hide();
        }
    }
}
