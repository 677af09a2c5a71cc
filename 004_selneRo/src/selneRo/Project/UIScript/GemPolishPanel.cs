/*
 * Drives a gem polishing screen. The gem in the inscription system's temporary consume list is
 * shown as an icon, its level picks the single and multi polish prices, and price clicks send
 * polish requests by currency. Initialize wires listeners and hooks the two price displays one
 * frame later, and each Show reruns a coroutine that resets the animation, prices, buttons and
 * slot. A request sets a lock that success, failure, a reconnect or hiding clears. A single polish
 * plays the animation and then opens a result panel whose hide re-shows this one, while a multi
 * polish uses two flags so the slot clears only after both the animation wait and its result panel
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic;
using System;
using selneRo.GameLogic.UILogic.UIStateManager;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using ConcreteProp = selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.UIScript
{
    //宝石打磨面板
    public class GemPolishPanel : NGUIBasePanel
    {
        #region Unity面板数据
        /// <summary>
        /// Parent of the single gem icon; its first child is reused across refreshes and, in this
        /// class, only hidden and never destroyed when the slot is cleared.
        /// </summary>
        private Transform IconPosition;         //提升物
        private GameObject IconPrefab;          //使用的图标Prefab

        // 打磨结果面板
        private GemResultPanel mResultPanel;

        private GemListPanel mGemListPanel;

        private GameObject mDiamondBtn;        // 水晶按钮

        private GameObject mCoinBtn;           // 攻击宗币按钮

        private UIGrid mGrid;

        private GameObject mPriceObj;

        private GameObject mManyPolishPriceObj;

        private GameObject mIntroBtn;

        #endregion

        #region 缓存值
        private bool mIsInitFinished = false;       //初始化是否完成

        /// <summary>
        /// Gem taken from index 0 of the temporary consume list by UpdatePolishPanel; null when
        /// that list is null or empty. Both request methods need it non-null with a positive
        /// InstanceID.
        /// </summary>
        public InscriptionItem CurrentGemItem { get; private set; }

        /// <summary>
        /// Currency code of the last request (1, 2 or 3), passed on as an int to the multi polish
        /// result panel.
        /// </summary>
        private PolishType mCostPriceType;

        /// <summary>
        /// Discounted crystal cost for the single and multi modes at the level last shown, handed
        /// to UITools.CheckCrystal before a crystal request.
        /// </summary>
        private int mPolishCrystalCost;
        private int mManyPolishCrystalCost;

        /// <summary>
        /// Gate for both price click handlers: false while the slot is empty or reset, true only
        /// after a gem's cost has been shown.
        /// </summary>
        private bool mButtonState;     //Polish button active state

        /// <summary>
        /// Price displays for single and multi polish, looked up one frame after Initialize; their
        /// onClickPrice events route to OnClickPolish and OnClickManyPolish.
        /// </summary>
        private ManyPriceDisplay mPriceDisplay;
        private ManyPriceDisplay mManyPolishPriceDisplay;

        /// <summary>
        /// Fetched on the first multi polish result and subscribed to once, because the
        /// subscription is made only while this field is still null.
        /// </summary>
        private ManyPolishResultPanel mManyPolishResultPanel;
        #endregion

        #region private
        /// <summary>
        /// Inside SetPolishBtnState the parameter of the same name hides this field.
        /// </summary>
        private bool bInit = false;           // Polish button active when launch

        /// <summary>
        /// Lock against a second request while one is pending; set by both request methods and
        /// cleared by the result handlers, a failed result, a reconnect or a hide.
        /// </summary>
        private bool bClickPolish = false;    //Whether player clicked polish button

        private bool bConsume = false;        //Whether consumed

        /// <summary>
        /// Set when a single polish succeeds and checked after the animation wait, so the result
        /// panel and slot reset run once per success.
        /// </summary>
        private bool bResult = false;         //Show the animation of the result of polish success.

        private int iNewGemItemID = 0;       //The new gem item after polish success

        /// <summary>
        /// True from a successful multi polish result until DelayShowManyResultPanel finishes
        /// waiting; while true, OnManyPolishFinished only records completion.
        /// </summary>
        private bool mShowManyPolishResult;

        /// <summary>
        /// Completion from the multi result panel that arrived during the animation wait, replayed
        /// by DelayShowManyResultPanel.
        /// </summary>
        private bool mManyPolishFinished;

        #endregion

        #region NGUI界面组件
        private UILabel lbPriceNum;                     //打磨的消费

        private UILabel mCoinPriceLabel;

        private UISprite mPriceIcon;//花费类型的图标显示

        private UILabel lbUserCoinNum;                  //战魂数量

        private UILabel lbUserDiamondNum;			    //水晶数量

        private Collider mBlockCollider;

        private GameObject objPolishRoot;               //打磨的界面的root

        private GameObject objBgEffect;                 //背景光效

        private Animation mAnimation;                   //动画组件

        /// <summary>
        /// Clip names looked up on mAnimation; the polish clip's length sets how long both result
        /// coroutines wait.
        /// </summary>
        private string strPolishAnim = "PolishAnimation";             //打磨动画名字

        private string strPolishResetAnim = "PolishResetAnimation";  //复位动画
        #endregion

        /// <summary>
        /// Copies references from the XDataGemPolishPanel component on the same object before the
        /// base Awake; the result and gem list panels are fetched or, when absent, added as
        /// components. Without that view component these references stay null.
        /// </summary>
        protected override void Awake()
        {
            var view = GetComponent<XDataGemPolishPanel>();
            if(view != null)
            {
                // Mirrors the view's enabled flag onto this component.
                enabled = view.enabled;

                //提升属性的图标
                IconPosition = view.IconPosition;

                //使用的图标Prefeb
                IconPrefab = view.IconPrefab;

                //Polish Result Panel
                if(view.ResultPanel != null)
                {
                    mResultPanel = view.ResultPanel.gameObject.GetComponent<GemResultPanel>();
                    if (mResultPanel == null)
                    {
                        mResultPanel = view.ResultPanel.gameObject.AddComponent<GemResultPanel>();
                    }
                }

                mGemListPanel = view.xGemListPanel.gameObject.GetComponent<GemListPanel>();
                if (mGemListPanel == null)
                {
                    mGemListPanel = view.xGemListPanel.gameObject.AddComponent<GemListPanel>();
                }

                mPriceObj = view.price;
                mManyPolishPriceObj = view.manyPolishPrice;
                mIntroBtn = view.introBtn;
            }
            base.Awake();
        }

        #region 显示与隐藏
        //面板显示
        public override void Show()
        {
            // The coroutine is started only while the object is active, as Unity will not start
            // coroutines on an inactive object.
            base.Show();

            if (gameObject.activeSelf)
            {
                StartCoroutine("_InitWhenShow");
            }
        }

        //面板隐藏
        public override bool Hide()
        {
            //清空更新状态
            _ResetWhenHide();

            return base.Hide();
        }

        protected override void OnDestroy()
        {
            // Unsubscribes the handlers added in _InitListener and DelayInit, plus the multi
            // result panel callback, so the singletons and displays no longer reference this
            // panel.
            _RemoveListener();

            base.OnDestroy();
        }

        #endregion

        /// <summary>
        /// Finds child components and subscribes to events, then defers hooking the price displays
        /// by a frame in DelayInit, which sets mIsInitFinished for _InitWhenShow.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _InitComponent();

            _InitListener();

            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        private void _InitComponent()
        {
            Transform trans = transform;

            // Paths are fixed in the prefab hierarchy; if the Polish root is missing, the labels,
            // animation and block collider all stay null.
            var transPolishRoot = trans.Find("Anchor_Center/Center/Content/Polish");
            if (transPolishRoot != null)
            {
                objPolishRoot = transPolishRoot.gameObject;
                objBgEffect = transPolishRoot.Find("PolishBg").gameObject;
                mAnimation = transPolishRoot.animation;

                lbUserCoinNum = transPolishRoot.Find("UserMoney/Gold/Gold/UserGold").GetComponent<UILabel>();
                lbUserDiamondNum = transPolishRoot.Find("UserMoney/Diamond/Diamond/UserDiamond").GetComponent<UILabel>();
                mBlockCollider = transPolishRoot.Find("Block").collider;

                // The add button under the diamond counter opens the charge panel.
                Transform rechargeControl = transPolishRoot.Find("UserMoney/Diamond/AddButton");
                if (rechargeControl != null)
                {
                    UIEventListener.Get(rechargeControl.gameObject).onClick = _OnClickCharge;
                }
            }

            // Clicking the icon slot removes the placed gem through _OnClickIcon.
            if (IconPosition != null)
            {
                UIEventListener.Get(IconPosition.gameObject).onClick = _OnClickIcon;
            }

            if(mIntroBtn != null)
                UIEventListener.Get(mIntroBtn).onClick = OnClickIntro;
        }

        IEnumerator DelayInit()
        {
            // Waits until the end of the frame before reading the ManyPriceDisplay components,
            // then subscribes each one that exists.
            yield return new WaitForEndOfFrame();

            if(mPriceObj)
                mPriceDisplay = mPriceObj.GetComponent<ManyPriceDisplay>();
            if (mPriceDisplay != null)
                mPriceDisplay.onClickPrice += OnClickPolish;

            if(mManyPolishPriceObj)
                mManyPolishPriceDisplay = mManyPolishPriceObj.GetComponent<ManyPriceDisplay>();
            if (mManyPolishPriceDisplay != null)
                mManyPolishPriceDisplay.onClickPrice += OnClickManyPolish;

            // _InitWhenShow checks this flag to decide whether to wait a frame itself.
            mIsInitFinished = true;
        }

        private void _InitListener()
        {
            // Each subscription here has a matching removal in _RemoveListener.
            UserData.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", _UpdateUserInfo);
            UILogicManager.GetInstance().AddEventListener(
                UILogicEventDefine.EUILogicEvent.EUILogicEvent_SystemInfo_NotifyPolishGemSuccess, _OnNotifyPolishSuccess);

            // The result panel's hide callback re-shows this panel.
            if(mResultPanel != null)
                mResultPanel.AddOnHideCallback(_OnNotifyHideResultPanel);

            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_SystemInfo_ReconnectGameServer, OnReConnectGameServer);

            InscriptionSystem.GetInstance().polishMgr.onManyPolishResult += OnManyPolishResult;
        }

        private void _RemoveListener()
        {
            UserData.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", _UpdateUserInfo);
            UILogicManager.GetInstance().RemoveEventListener(
                UILogicEventDefine.EUILogicEvent.EUILogicEvent_SystemInfo_NotifyPolishGemSuccess, _OnNotifyPolishSuccess);

            if(mResultPanel != null)
                mResultPanel.RemoveOnHideCallback(_OnNotifyHideResultPanel);

            if (mPriceDisplay != null)
                mPriceDisplay.onClickPrice -= OnClickPolish;
            if (mManyPolishPriceDisplay != null)
                mManyPolishPriceDisplay.onClickPrice -= OnClickManyPolish;

            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_SystemInfo_ReconnectGameServer, OnReConnectGameServer);

            InscriptionSystem.GetInstance().polishMgr.onManyPolishResult -= OnManyPolishResult;
            if(mManyPolishResultPanel != null)
                mManyPolishResultPanel.onFinished -= OnManyPolishFinished;
        }

        IEnumerator _InitWhenShow()
        {
            // Only one end of frame is waited, matching DelayInit; prices drawn before the
            // displays are hooked are skipped because ShowTypePrice ignores a null display.
            if(!mIsInitFinished)
                yield return new WaitForEndOfFrame();

            // Plays the reset clip before prices and the slot are drawn.
            if (mAnimation != null)
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, strPolishResetAnim, true);
            
            // Level 1 prices with disabled buttons are the empty-slot state; UpdatePolishPanel
            // then replaces them with the placed gem's level and enables the buttons when its data
            // is found.
            ShowAllPrice(1);

            SetPolishBtnState(true);

            _UpdateUserInfo(null, null);

            UpdatePolishPanel();           

            // Returns the multi polish state controller to Normal, which RequestManyPolishGem
            // checks before moving to ManyPolishState.
            UIStateManager.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.Normal);
        }

        private void _ResetWhenHide()
        {
            // Dropping the lock and the multi result flag means a hide during a pending request
            // lets the next Show request again.
            bClickPolish = false;
            mShowManyPolishResult = false;

            // The root is re-activated because both result flows deactivate it before showing
            // their result panels.
            UITools.SetActive(objPolishRoot, true);

            //清空当前数据
            _ClearSlot();
        }

        /// <summary>
        /// True means the empty or reset state: clicks are disabled and the add and recharge prices
        /// get the value 0.3 with isEnough false. False enables clicks with 1.0 and isEnough true.
        /// </summary>
        void SetPolishBtnState(bool bInit)
        {
            mButtonState = !bInit;
            float btnColor = !bInit ? 1.0f : 0.3f;

            bool isEnough = !bInit;

            if (mPriceDisplay != null)
            {
                mPriceDisplay.SetPriceTypeState(BasePriceType.add, btnColor, isEnough);
                mPriceDisplay.SetPriceTypeState(BasePriceType.recharge, btnColor, isEnough);
            }
            if (mManyPolishPriceDisplay != null)
            {
                mManyPolishPriceDisplay.SetPriceTypeState(BasePriceType.add, btnColor, isEnough);
                mManyPolishPriceDisplay.SetPriceTypeState(BasePriceType.recharge, btnColor, isEnough);
            }
        }

        /// <summary>
        /// 更新Polish Panel
        /// </summary>
        public void UpdatePolishPanel()
        {
            // Only index 0 of the temporary consume list is used, so one gem is polished at a
            // time.
            IList<InscriptionItem> tempPutInItems = InscriptionSystem.GetInstance().ConsumeTempList;
            if (tempPutInItems == null || tempPutInItems.Count <= 0)
            {
                CurrentGemItem = null;
                return;
            }

            CurrentGemItem = tempPutInItems[0];

            // Display data is looked up by the item ID, not the instance ID.
            ShowPolishIcon(CurrentGemItem.ID);
        }

        //显示图标
        private void ShowPolishIcon(int itemId)
        {
            if (IconPosition != null)
            {
                // Reuses the existing icon child when there is one, otherwise instantiates
                // IconPrefab under the slot; both paths update the icon and costs only when
                // BattlePropManager has data for the ID, so an unknown ID leaves the buttons in
                // their previous state.
                if (IconPosition.childCount > 0)
                {
                    Transform transChild = IconPosition.GetChild(0);
                    if (transChild != null)
                    {
                        //物品是否激活
                        transChild.gameObject.SetActive(true);

                        //刷新数据
                        ConcreteProp.BattleProp battleProp = BattlePropManager.GetInstance().GetData(itemId);
                        if (battleProp != null)
                        {
                            transChild.GetComponent<InscriptionIcon>().UpdataInscriptionIconInfo(battleProp);

                            //显示对应的Cost属性
                            _ShowPolishCost(battleProp);
                        }
                    }
                }
                else
                {
                    GameObject goTemp = NGUITools.AddChild(IconPosition.gameObject, IconPrefab);
                    if (goTemp != null)
                    {
                        ConcreteProp.BattleProp battleProp = BattlePropManager.GetInstance().GetData(itemId);
                        if (battleProp != null)
                        {
                            goTemp.GetComponent<InscriptionIcon>().UpdataInscriptionIconInfo(battleProp);

                            //显示对应的Cost属性
                            _ShowPolishCost(battleProp);
                        }
                    }
                }

                // Cleared whenever an icon refresh runs, undoing the flag set by a request.
                bConsume = false;
            }
        }

        //根据当前图标显示polish cost
        private void _ShowPolishCost(ConcreteProp.BattleProp proItem)
        {
            if (proItem == null)
            {
                return;
            }

            // The gem's SpellLevel selects the price row; a level 3 gem, for example, shows both
            // modes' level 3 prices before the buttons are enabled.
            int gemLevel = proItem.SpellLevel;

            ShowAllPrice(gemLevel);

            SetPolishBtnState(false);
        }

        private void ShowAllPrice(int level)
        {
            // Both modes are refreshed together so the two displays show the same level.
            ShowPrice(GemPolishMgr.PolishMode.Single, level);
            ShowPrice(GemPolishMgr.PolishMode.Many, level);
        }

        private void ShowPrice(GemPolishMgr.PolishMode mode, int level)
        {
            ManyPriceDisplay priceDisplay = null;
            // A mode other than Single or Many leaves the display null, so nothing is drawn and no
            // crystal cost is cached.
            if (mode == GemPolishMgr.PolishMode.Single)
                priceDisplay = mPriceDisplay;
            else if (mode == GemPolishMgr.PolishMode.Many)
                priceDisplay = mManyPolishPriceDisplay;

            GemPolishModeInfo modeInfo = InscriptionSystem.GetInstance().polishMgr.GetPolishModeInfo(mode);
            if (modeInfo != null)
            {
                GemPolishPriceInfo priceInfo = modeInfo.GetPriceInfoByGemLevel(level);
                if (priceInfo != null)
                {
                    // Coin prices go under the add type and crystal prices under recharge,
                    // matching the currency each click handler sends for those types.
                    ShowTypePrice(BasePriceType.add, priceInfo.coinPrice, priceInfo.GetCoinDiscount(), priceDisplay);
                    ShowTypePrice(BasePriceType.recharge, priceInfo.diamondPrice, priceInfo.GetDiamondDiscount(), priceDisplay);

                    // Caches the crystal cost after discounts, through GetPrice, for the crystal
                    // check in the click handlers.
                    if (mode == GemPolishMgr.PolishMode.Single)
                        mPolishCrystalCost = GetPrice(priceInfo.diamondPrice, priceInfo.GetDiamondDiscount());
                    else if (mode == GemPolishMgr.PolishMode.Many)
                        mManyPolishCrystalCost = GetPrice(priceInfo.diamondPrice, priceInfo.GetDiamondDiscount());
                }
            }
        }

        /// <summary>
        /// Discounts are whole percentages applied one after another with truncating integer
        /// division, and the display gets the final price plus the chain of earlier prices.
        /// Example: price 200 with discounts [80, 50] fills the array as [200, 160] and shows 80;
        /// 99 with [80] gives 99*80/100 = 79.
        /// </summary>
        public static void ShowTypePrice(BasePriceType type, int price, int[] discount, ManyPriceDisplay priceDisplay)
        {
            if (priceDisplay != null)
            {
                int[] validDiscount = GemPolishPriceInfo.ConvertToValidDiscount(discount);

                if (validDiscount == null || validDiscount.Length == 0)
                {
                    priceDisplay.ShowPrice(type, price);
                }
                else
                {
                    int origPrice = price;
                    // The array holds the original price and each intermediate price but not the
                    // final one, which goes in the price argument.
                    int[] discountForDisplay = new int[validDiscount.Length];
                    discountForDisplay[0] = origPrice;
                    for (int i = 0; i < validDiscount.Length; ++i)
                    {
                        // Multiplying before dividing keeps the truncation to one step per
                        // discount; the product of price and percentage must stay within int
                        // range.
                        origPrice = origPrice * validDiscount[i] / 100;
                        if (i + 1 < discountForDisplay.Length)
                            discountForDisplay[i + 1] = origPrice;
                    }

                    priceDisplay.ShowPrice(type, origPrice, discountForDisplay);
                }
            }
        }

        /// <summary>
        /// Applies the discount array as given, without ConvertToValidDiscount, using the same
        /// truncating chain; null or empty returns the price unchanged. For example, 300 with [90,
        /// 50] gives 270 and then 135.
        /// </summary>
        public static int GetPrice(int price, int[] discount)
        {
            if (discount == null || discount.Length == 0)
                return price;
            int cur = price;
            for (int i = 0; i < discount.Length; ++i)
            {
                cur = cur * discount[i] / 100;
            }
            return cur;
        }

        //判断时间是否合法
        private bool IsValidTime(DateTime begin, DateTime end)
        {
            // Both bounds are exclusive: the current server time must be strictly after begin and
            // strictly before end.
            if (begin.CompareTo(ServerTime.CurServerTime) < 0
                && end.CompareTo(ServerTime.CurServerTime) > 0)
            {
                return true;
            }

            return false;
        }

        private void _ShowPolishCostUI(int coin, int diamond)
        {
            // Writes the coin and crystal costs as plain numbers; each label is skipped when null.
            if (mCoinPriceLabel != null)
                mCoinPriceLabel.text = string.Format("{0}", coin);
            if (lbPriceNum != null)
                lbPriceNum.text = string.Format("{0}", diamond);
        }

        private void _ClearSlot()
        {
            // Cancels the temporary consume items in the inscription system, hides the icon but
            // keeps it for reuse, and restores the level 1, disabled empty-slot state.
            InscriptionSystem.GetInstance().CancelTempConsumeInscription();

            if (IconPosition != null && IconPosition.childCount > 0)
            {
                IconPosition.GetChild(0).gameObject.SetActive(false);
            }

            ShowAllPrice(1);

            SetPolishBtnState(true);
        }

        //points = 1表示金币打磨，points = 2 表示宗币打磨
        private void OnClickPolish(BasePriceType type)
        {
            // Ignored while buttons are disabled. The price type maps to the currency code sent:
            // shenbi 2, add 1, recharge 3. Crystal requests go through UITools.CheckCrystal with
            // the cached single cost, which is given the request as its callback.
            if (!mButtonState)
                return;

            if(type == BasePriceType.shenbi)
            {
                // 发beiyong
                RequestPolishGem(2);
            }
            else if(type == BasePriceType.add)
            {
                //发金币
                RequestPolishGem(1);
            }
            else if(type == BasePriceType.recharge)
            {
                // 发钻石
                UITools.CheckCrystal(mPolishCrystalCost, () =>
                    {
                        RequestPolishGem(3);
                    });
            }
        }

        private void OnClickManyPolish(BasePriceType type)
        {
            // Same mapping as OnClickPolish, but the crystal check uses the multi polish cost.
            if (!mButtonState)
                return;

            if (type == BasePriceType.shenbi)
            {
                // 发beiyong
                RequestManyPolishGem(2);
            }
            else if (type == BasePriceType.add)
            {
                //发金币
                RequestManyPolishGem(1);
            }
            else if (type == BasePriceType.recharge)
            {
                // 发钻石
                UITools.CheckCrystal(mManyPolishCrystalCost, () =>
                {
                    RequestManyPolishGem(3);
                });
            }
        }

        //发送打磨数据请求
        private void RequestPolishGem(int priceType)
        {
            // A request needs a placed gem with a positive InstanceID and no pending request;
            // otherwise the click does nothing.
            if (CurrentGemItem != null && CurrentGemItem.InstanceID > 0 && !bClickPolish)
            {
                 InscriptionSystem.GetInstance().ReqPolishInscription(priceType, CurrentGemItem.InstanceID);
                 bConsume = true;

                 // This lock stays set until a success or failure notification, its animation
                 // coroutine, a reconnect or a hide clears it.
                 bClickPolish = true;

                 // Kept for DelayShowManyResultPanel, which passes it on as an int.
                 mCostPriceType = (PolishType)priceType;
            }
        }

        private void RequestManyPolishGem(int priceType)
        {
            // Adds one more condition: the multi polish state controller must allow moving to
            // ManyPolishState, and that state is entered only once the request is sent.
            if (CurrentGemItem != null && CurrentGemItem.InstanceID > 0 && !bClickPolish && UIStateManager.GetInstance().manyPolishCtrl.IsVaildNextState(ManyPolishStateController.StateType.ManyPolishState))
            {
                // The currency code is narrowed to a byte for the polish manager; the codes 1 to 3
                // fit.
                InscriptionSystem.GetInstance().polishMgr.RequestManyPolish((byte)priceType, CurrentGemItem.InstanceID);
                bConsume = true;

                bClickPolish = true;

                mCostPriceType = (PolishType)priceType;

                // Cleared so a result flag left from an earlier run cannot defer
                // OnManyPolishFinished.
                mShowManyPolishResult = false;

                UIStateManager.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.ManyPolishState);
            }
        }

        private void OnReConnectGameServer(object param)
        {
            // Releases the request lock after a reconnect; otherwise it stays set until a result
            // handler or a hide clears it.
            bClickPolish = false;
        }

        //点击图标，卸下打磨材料
        private void _OnClickIcon(GameObject go)
        {
            // The clicked object is the slot itself; its name is parsed as the slot index, and
            // TryParse leaves 0 when the name is not a number.
            Transform transObj = go.transform;
            if (transObj.childCount > 0)
            {
                Transform transChild = transObj.GetChild(0);
                if (transChild != null && transChild.gameObject.activeSelf)
                {
                    // The icon is hidden before the ID check, so a child without a positive
                    // CurrentInsID is hidden without cancelling anything.
                    transChild.gameObject.SetActive(false);

                    //获取索引
                    int iIndex = 0;
                    Int32.TryParse(transObj.name, out iIndex);

                    int inscId = transChild.GetComponent<InscriptionIcon>().CurrentInsID;
                    if (inscId > 0)
                    {
                        // Cancels only this slot's temporary item, then restores the empty-slot
                        // prices and disabled buttons.
                        InscriptionSystem.GetInstance().CancelOneTempConsumeInscription(iIndex);

                        ShowAllPrice(1);

                        SetPolishBtnState(true);
                    }
                }
            }
        }

        private void _OnClickCharge(GameObject go)
        {
            // Fetches the charge panel by its prefab key and shows it.
            PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
        }

        private void OnClickIntro(GameObject go)
        {
            // Shows UI string 4285 in a long message box.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4285), MessageTipType.Long);
        }

        #region Response Msg

        private void _UpdateUserInfo(object sender, EventArgs param)
        {
        }

        //接收打磨结果
        private void _OnNotifyPolishGemItem(InscriptionItem item)
        {
            UpdatePolishPanel();
        }

        private void _OnNotifyHideResultPanel()
        {
            // Undoes what the result flows hid, then runs Show again so _InitWhenShow resets the
            // animation and prices and rereads the slot.
            if(objPolishRoot != null)
                objPolishRoot.SetActive(true);

            if (objBgEffect != null)
                objBgEffect.SetActive(true);

            Show();
        }

        private void _OnNotifyPolishSuccess(object param)
        {
            // The notification carries the new gem's ID as a boxed int; zero or negative means no
            // new gem, which only releases the lock.
            iNewGemItemID = (int)param;
            if (iNewGemItemID > 0)
            {
                bResult = true;

                if (mAnimation != null)
                    UIAnimationHelper.Instance.PlayAnimation(mAnimation, strPolishAnim, true);

                // When the panel is inactive the wait coroutine is not started, so bResult stays
                // set and the lock remains until a hide or reconnect clears it.
                if (gameObject.activeSelf)
                    StartCoroutine(_WaitPolishAnim());
            }
            else
                bClickPolish = false;
        }

        IEnumerator _WaitPolishAnim()
        {
            // Waits the full length of the polish clip so the result panel opens after the
            // animation; with no Animation component there is no wait.
            if (mAnimation != null)
                yield return new WaitForSeconds(mAnimation.animation[strPolishAnim].length);

            // Checking bResult and clearing it at the end makes this tail run once per success
            // even if the coroutine was started twice.
            if (bResult)
            {
                bClickPolish = false;

                if (iNewGemItemID > 0)
                {
                    // The polish root is hidden while the result panel shows; the panel's hide
                    // callback restores it through _OnNotifyHideResultPanel.
                    if(objPolishRoot != null)
                        objPolishRoot.SetActive(false);

                    // 显示结果面板
                    if(mResultPanel != null)
                        mResultPanel.Show(iNewGemItemID, GemResultPanel.ProduceType.Polish);
                }

                // The slot is cleared after the result panel opens, so the panel comes back in the
                // empty-slot state.
                _ClearSlot();

                bResult = false;
            }
        }

        void OnManyPolishResult(bool bSuccess)
        {
            // On success the icon is redrawn for CurrentGemItem, which must still be set here, and
            // the polish animation plays before the multi result panel opens.
            if (bSuccess)
            {
                if (objPolishRoot != null)
                    objPolishRoot.SetActive(true);

                ShowPolishIcon(CurrentGemItem.ID);

                //如果动画还没播放完成的情况下，此界面是隐藏的
                if (mAnimation != null) 
                    UIAnimationHelper.Instance.PlayAnimation(mAnimation, strPolishAnim, true);

                if (gameObject.activeSelf) 
                    StartCoroutine(DelayShowManyResultPanel());

                // OnManyPolishFinished reads this flag to decide whether to finish now or leave
                // that to DelayShowManyResultPanel.
                mShowManyPolishResult = true;
            }
            else
                bClickPolish = false;
        }

        IEnumerator DelayShowManyResultPanel()
        {
            if (mAnimation != null)
                yield return new WaitForSeconds(mAnimation[strPolishAnim].length);

            // After the wait the lock is released and the root hidden; clearing
            // mShowManyPolishResult lets OnManyPolishFinished act directly from now on.
            bClickPolish = false;

            if(objPolishRoot != null)
                objPolishRoot.SetActive(false);
            mShowManyPolishResult = false;

            // Replays a completion that arrived during the animation wait.
            if (mManyPolishFinished)
            {
                 OnManyPolishFinished();
            }

            // The panel is fetched and subscribed to only once; later runs reuse it.
            if (mManyPolishResultPanel == null)
            {
                mManyPolishResultPanel = PlayerUIManager.UIManager.Instance.GetPanel<ManyPolishResultPanel>(UIPrefabManager.UIDefine["ManyPolishResultPanel"], true);
                if(mManyPolishResultPanel != null)
                    mManyPolishResultPanel.onFinished += OnManyPolishFinished;
            }

            // Passes the gem's instance and item IDs, the currency code and the polish manager's
            // newGemArray to the multi result panel.
            if(mManyPolishResultPanel != null && CurrentGemItem != null)
                mManyPolishResultPanel.Show(CurrentGemItem.InstanceID, (int)mCostPriceType, CurrentGemItem.ID, InscriptionSystem.GetInstance().polishMgr.newGemArray);
            
        }

        /// <summary>
        /// Records completion from the multi result panel. With no animation wait in progress it
        /// clears the slot, restores this panel and resets the flag at once; otherwise
        /// DelayShowManyResultPanel calls it again after its wait, when the flag it checks has been
        /// cleared.
        /// </summary>
        void OnManyPolishFinished()
        {
            mManyPolishFinished = true;

            if (!mShowManyPolishResult)
            {
                _ClearSlot();
                _OnNotifyHideResultPanel();
                mManyPolishFinished = false;
            }
        }

        private void CheckPolishPriceState(int coinNum, int diamondNum)
        {
            // Each currency button is shown only for a positive count, and the grid is then
            // repositioned so the buttons are laid out again.
            NGUITools.SetActive(mDiamondBtn, diamondNum > 0);
            NGUITools.SetActive(mCoinBtn, coinNum > 0);
            if(mGrid != null)
                mGrid.Reposition();
        }

        #endregion
    }
}
