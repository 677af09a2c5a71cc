/*
 * Runs a panel for buying power with in-game currency. Awake finds the widgets, reads how much
 * power each purchase grants and registers for currency updates and purchase results. Each Show
 * re-enables the buy button, reads the purchase count from UserData, and fills the amount, cost
 * and currency labels. A click sends the request and disables the button until the result event
 * arrives: success shows a message whose OK hides the panel, and failure re-enables the button.
 * Hide plays the exit animation in a coroutine before the real hide, and OnDestroy removes the
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.PowerSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Helper;


namespace selneRo.Project.UIScript
{
    public class BuyPowerPanel : NGUIBasePanel
    {
        /// <summary>
        /// Purchase count taken from UserData.BuyPowerTime on each show and passed to the cost
        /// calculation, so the cost label reflects the count at the time the panel opened.
        /// </summary>
        int iBuyTime = 0;
        /// <summary>
        /// Power gained per purchase, filled once in _InitComponent from a global parameter. It is
        /// shown as "+N" and sent with every buy request, and stays 0 unless that lookup writes it.
        /// </summary>
        int iPowerNumPerBuy = 0;

        /// <summary>
        /// Collider of the buy button; disabling it blocks repeat clicks while a purchase request
        /// is pending.
        /// </summary>
        Collider mBuyBtnCollider = null;

        #region|界面部件|
            UILabel lbBuyNum = null;          //每次购买的体力数
            UILabel lbCostMoneyNum = null;    //购买体力的花费数 

            UILabel lbDiamond = null;         //钻石的显示  
            UILabel lbCoin = null;            //金币的显示 
        #endregion

        #region|动画相关|
            Animation mAnimation = null;
            string strExitAnimation = "PromptBackAnimation";

            /// <summary>
            /// Hide starts this coroutine by name so that StopCoroutine(string) can cancel a copy
            /// that is still running.
            /// </summary>
            IEnumerator _PlayExitAnimation()
            {
                if (mAnimation != null)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mAnimation, strExitAnimation, true, 1f);
                }

                // Length is read only when an animation component exists, then the panel hides
                // after that delay.
                float animLength = mAnimation != null ? mAnimation.animation[strExitAnimation].length : 0f;

                yield return new WaitForSeconds(animLength);

                // Calls base.Hide and not Hide, because this class's Hide only restarts this
                // coroutine.
                base.Hide();
            }
        #endregion


        protected override void Awake()
        {
            XDataBuyPowerPanel xDataPanel = this.GetComponent<XDataBuyPowerPanel>();
            if (xDataPanel != null)
            {
                // Copies the enabled flag of the companion XDataBuyPowerPanel component onto this
                // panel.
                enabled = xDataPanel.enabled;
            }
            _Init();
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
           
            _InitWhenShow();
        }

        public override bool Hide()
        {
            if (this.gameObject.activeInHierarchy)
            {
                // Coroutines cannot start on an inactive object, so the exit animation runs only
                // while the panel is active in the hierarchy; the method returns true either way.
                StopCoroutine("_PlayExitAnimation");
                StartCoroutine("_PlayExitAnimation");
            }

            return true;
        }

        protected override void OnDestroy()
        {
            // Removes the listeners that _InitListener registered in Awake.
            _RemoveListener();
            base.OnDestroy();
        }

        #region|初始化|
            void _Init()
            {
                _InitComponent();

                _InitListener();
            }

            void _InitComponent()
            {
                Transform transRoot = transform;

                mAnimation = transRoot.Find("Animation").animation;
                lbBuyNum = transRoot.Find("Animation/Content/PowerNum").GetComponent<UILabel>();
                lbCostMoneyNum = transRoot.Find("Animation/Content/BuyButton/Label").GetComponent<UILabel>();
                lbDiamond = transRoot.Find("Animation/Content/TopRight/UserMoney/Diamond/Diamond/UserDiamond").GetComponent<UILabel>();
                lbCoin = transRoot.Find("Animation/Content/TopRight/UserMoney/Gold/Gold/UserGold").GetComponent<UILabel>();

                {   //购买按钮
                    GameObject goBuyBtn = transRoot.Find("Animation/Content/BuyButton").gameObject;
                    if (goBuyBtn != null)
                    {
                        mBuyBtnCollider = goBuyBtn.collider;
                        UIEventListener.Get(goBuyBtn).onClick = _OnClicOK;
                    }
                }
                {  //返回按钮
                    GameObject goReturn = transRoot.Find("Animation/Content/TopRight/Button_Return").gameObject;
                    if (goReturn != null)
                    {
                        UIEventListener.Get(goReturn).onClick = _OnClickReturn;
                    }
                }
                {  //充值按钮
                    Transform transCharge = transRoot.Find("Animation/Content/TopRight/UserMoney/Diamond/AddButton");
                    if (transCharge != null)
                    {
                        UIEventListener.Get(transCharge.gameObject).onClick = _OnClickCharge;
                    }
               }


                // Fills iPowerNumPerBuy through the ref argument.
                TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(GlobalDefine.LUA_PARAM_POWER_NUM_PER_BUY, ref iPowerNumPerBuy);
            }


            void _InitListener()
            {
                //充值或购买结果反馈
                TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
                UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_BUY_POER, _OnNotifyBuyPowerResult);
            }

            void _RemoveListener()
            {
                TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
                UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_BUY_POER, _OnNotifyBuyPowerResult);
            }


            void _InitWhenShow()
            {
                if (mBuyBtnCollider != null)
                {
                    // Re-enabled on every show, since a successful purchase leaves the button
                    // disabled.
                    mBuyBtnCollider.enabled = true;
                }
                iBuyTime = TSingleton<UserData>.GetInstance().BuyPowerTime;
                UpdateShowInfo();
                // A direct call fills the currency labels at once instead of waiting for the next
                // USER_DATA_UPDATECHARINFO event.
                UpdateUserInfo(this, System.EventArgs.Empty);
            }
        #endregion


        void UpdateShowInfo()
        {
            if (lbBuyNum)
            {
                lbBuyNum.text = string.Format("+{0}", iPowerNumPerBuy);
            }
            if (lbCostMoneyNum)
            {
                // Cost is asked for at the current purchase count, for example iBuyTime 2 asks
                // PowerSystem for the BuyPower cost at count 2.
                lbCostMoneyNum.text = string.Format("{0}", _GetBuyPowerCost(iBuyTime));
            }
        }

        int _GetBuyPowerCost(int buyTime)
        {
            return TSingleton<PowerSystem>.GetInstance().BuyPowerCost(BuyPowerCostType.BuyPower, buyTime);
        }

        //点击确认
        void _OnClicOK(GameObject go)
        {
            // The answer comes back later through EVENT_BUY_POER to _OnNotifyBuyPowerResult.
            TSingleton<PowerSystem>.GetInstance().RequestBuyUserPower(BuyPowerCostType.BuyPower, iPowerNumPerBuy);
            if (mBuyBtnCollider != null)
            {
                // Stays disabled until the result event arrives; only a non-zero result turns it
                // back on here.
                mBuyBtnCollider.enabled = false;
            }
        }

        //点击返回
        void _OnClickReturn(GameObject go)
        {
            Hide();
        }

        //点击充值（钻石不足）
        void _OnClickCharge(GameObject go)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
        }


        //显示界面的钻石和金币
        void UpdateUserInfo(object sender, System.EventArgs param)
        {
            if (lbDiamond != null)
            {
                lbDiamond.text = TSingleton<UserData>.GetInstance().charCredit.ToString();
            }

            if (lbCoin != null)
            {
                lbCoin.text = TSingleton<UserData>.GetInstance().charGold.ToString();
            }
        }


        #region|响应体力值相关的服务器协议|
        //收到购买体力值的响应
        void _OnNotifyBuyPowerResult(object param)
        {
            int iResultCode = (int)param;//0为成功
            // Result 0 shows a confirmation whose OK callback hides this panel. Any other code
            // just lets the player press buy again.
            if (iResultCode == 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(356), ClickMessageOK, MessageTipType.Default);
            }
            else
            {
                if (mBuyBtnCollider != null)
                {
                    mBuyBtnCollider.enabled = true;
                }
            }
        }

        void ClickMessageOK()
        {
            Hide();
        }
        #endregion
    }
}
