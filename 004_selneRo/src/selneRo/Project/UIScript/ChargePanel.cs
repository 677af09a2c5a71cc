/*
 * Full-screen charge panel listing purchasable diamond products. Awake finds the item root, wraps
 * it in a DragPanelManager, and subscribes to the charge system's result event. Show plays the
 * open animation, rebuilds the list with the scroll position reset, and registers the back key.
 * The return button and the Escape key both play the animation backwards, then hide the panel once
 * the clip's length has elapsed. Each charge result rebuilds the list in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class ChargePanel : NGUIBasePanel
    {
        #region Private Field

        private Transform                 mItemRoot;
        private DragPanelManager         mDragPanelMgr;
        private Animation                 mAnim;
        #endregion


        #region Public Method

        public override void Show()
        {
            // Registers this panel with the platform manager for back-key handling. Update only
            // reacts to Escape while IsSupportKeyBack returns true for this instance, and Hide
            // undoes the registration.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), base.gameObject.name);
            base.Show();
            UIHelper.PlayAnimationForward(mAnim, "ChargePanelAnimation");
            UpdateProductList(true);
            cybeZo.TSingleton<selneRo.GameLogic.Others.ClientCountManager>.GetInstance().RequestUICount(selneRo.GameLogic.Others.ClientCountManager.UIType.ChargePanel);
        }
        #endregion


        #region Core

        protected override void Awake()        
        {
            base.Awake();
            InitComponent();            
            InitButtonEvent();
            InitEvent();
        }

        #endregion


        #region Private Method        
        private void InitComponent()
        {
            mItemRoot        = _cachedTransform.Find("ItemList/ItemRoot");
            // The DragPanelManager creates and refreshes the item rows under ItemList/ItemRoot. It
            // is built once here, so UpdateProductList depends on Awake having run first.
            mDragPanelMgr    = new DragPanelManager(mItemRoot);

            mAnim            = _cachedTransform.GetComponent<Animation>();
            UIHelper.CheckComponent<Animation>(mAnim);
        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
        }

        /// <summary>
        /// 初始化按钮事件
        /// </summary>
        private void InitButtonEvent()
        {
            UIEventListener.Get(_cachedTransform.Find("ReturnButton/ReturnButton").gameObject).onClick = OnClickReturn;
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            // 注册充值完成之后的事件
            cybeZo.TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().OnNotifyChargeResult += OnNotifyChargeResult;
        }

        /// <summary>
        /// 移除事件的注册
        /// </summary>
        private void RemoveEvent()
        {
            cybeZo.TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().OnNotifyChargeResult -= OnNotifyChargeResult;
        }

        protected override void OnDestroy()
        {
            RemoveEvent();
            base.OnDestroy();
        }

        /// <summary>
        /// 更新产品列表信息
        /// </summary>
        /// <param name="resetPosition"></param>
        private void UpdateProductList(bool resetPosition)
        {
            #region CSProject充值界面独立读表数据

            List<DynamicChargeData> listItem = cybeZo.TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().GetShowProductList_Diamond();
            // Background colours are computed into the list before it is passed on. ChargeItem_UI
            // reads BgColor from each entry when it fills its row.
            cybeZo.TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance().UpdateBgColor(listItem);
            // "ChargeItem" matches the type string returned by ChargeItem_UI.GetItemType, which
            // ties each entry to that row component.
            mDragPanelMgr.UpdateItems("ChargeItem", listItem);
            if (resetPosition)
                mDragPanelMgr.ResetPanelPosition();

            #endregion
        }
        #endregion

        #region Events

        /// <summary>
        /// 返回按钮的点击回调
        /// </summary>
        /// <param name="go"></param>
        private void OnClickReturn(GameObject go)
        {
            mAnim.Stop();
            UIHelper.PlayAnimationBackward(mAnim, "ChargePanelAnimation");
            if (mAnim["ChargePanelAnimation"] != null)
                StartCoroutine("_WaitAndHide", mAnim["ChargePanelAnimation"].length);
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), base.gameObject.name);
            return base.Hide();
        }

        private IEnumerator _WaitAndHide(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            Hide();
        }

        /// <summary>
        /// 购买完成的回调
        /// </summary>
        /// <param name="resultCode"></param>
        private void OnNotifyChargeResult(int resultCode)
        {
            // The list is rebuilt without resetting the scroll, so the player stays at the same
            // place after a purchase changes limits or bonuses.
            UpdateProductList(false);
        }
        #endregion
    }
}
