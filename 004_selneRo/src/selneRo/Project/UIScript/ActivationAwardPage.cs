/*
 * Lets the player enter an activation code and then shows the gift it earned, using a small state
 * machine over an input sub-page and a result sub-page. OnEnable and OnDisable drive ChangeState,
 * which leaves the old state before entering the new one. Submitting a non-empty code sends a
 * request to PackageAwardSystem. The GotActivationGift UI event then moves the page to the result
 * state, which fills the gift list, and the confirm button returns to input.
 */
using UnityEngine;
using cybeZo;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;

namespace selneRo.Project.UIScript
{
    public class ActivationAwardPage : NGUIBasePanel
    {
        public enum PageState
        {
            None = 0,
            Input,
            ShowResult,
        }

        public GameObject objInputPage;
        public GameObject objShowResultPage;

        public UIInput codeInput;
        public UILabel lbGiftTitle;

        public Transform itemRoot;
        public GameObject objConfirmButton;

        /// <summary>
        /// Starts as None, the enum's zero value, so the first OnEnable exits None, which does
        /// nothing, and then enters Input.
        /// </summary>
        private PageState mCurPageState;

        private DragPanelManager _dragPanelMgr;


        protected override void Awake()
        {
            base.Awake();

            //界面的命名规则无法满足XDATA组件的解析规则，所以只能手动解析
            XDataActivationAwardPage xData = GetComponent<XDataActivationAwardPage>();
            if (xData != null)
            {
                enabled = xData.enabled;

                objInputPage = xData.objInputPage;
                objShowResultPage = xData.objShowResultPage;
                codeInput = xData.codeInput;
                lbGiftTitle = xData.lbGiftTitle;
                itemRoot = xData.itemRoot;
                objConfirmButton = xData.objConfirmButton;
            }

            //监听激活码获得激励的UI事件
            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.GotActivationGift, NotifyGotActivationGift);

            // OnEnable runs after Awake, so _dragPanelMgr is built on the copied itemRoot before
            // any state change can use it.
            InitComponent();
        }

        #region UI事件

        void InitComponent()
        {
            _dragPanelMgr = new DragPanelManager(itemRoot);

            if (codeInput != null)
            {
                EventDelegate.Add(codeInput.onSubmit, OnInputSubmit);
            }

            if (objConfirmButton)
                UIEventListener.Get(objConfirmButton).onClick = OnClickConfirm;
        }

        /// <summary>
        /// 可以重写父类方法
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        private void OnEnable()
        {
            ChangeState(PageState.Input);
        }

        private void OnDisable()
        {
            // Resetting to None on disable makes the next enable re-enter Input with a cleared,
            // focused field.
            ChangeState(PageState.None);
        }

        void OnDestroy()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.GotActivationGift, NotifyGotActivationGift);
        }

        private void OnEnterState(PageState pageState)
        {
            switch (pageState)
            {
                case PageState.None:
                    {
                    }
                    break;
                case PageState.Input:
                    if (objInputPage)
                        objInputPage.SetActive(true);

                    if (codeInput)
                    {
                        // Clears the previous code and focuses the field each time the input page
                        // opens.
                        codeInput.value = string.Empty;
                        codeInput.isSelected = true;
                    }
                    break;
                case PageState.ShowResult:
                    if (objShowResultPage)
                        objShowResultPage.SetActive(true);
                    UpdateGiftContent();
                    break;
            }
        }

        private void OnExitState(PageState pageState)
        {
            switch (pageState)
            {
                case PageState.None:
                    {
                    }
                    break;
                case PageState.Input:
                    if (objInputPage)
                        objInputPage.SetActive(false);

                    if (codeInput)
                    {
                        codeInput.isSelected = false;
                    }
                    break;
                case PageState.ShowResult:
                    if (objShowResultPage)
                        objShowResultPage.SetActive(false);
                    break;
            }
        }

        private void ChangeState(PageState pageState)
        {
            // Re-entering the current state is ignored, so a second gift event while results are
            // shown does not refresh the list.
            if (pageState == mCurPageState)
                return;

            // Exit runs before enter and the new state is stored last, so both handlers see the
            // previous mCurPageState.
            OnExitState(mCurPageState);
            OnEnterState(pageState);
            mCurPageState = pageState;
        }

        void OnInputSubmit()
        {
            if (codeInput && CheckInput(codeInput.value))
            {
                // Only emptiness is checked here; PackageAwardSystem handles the code itself.
                TSingleton<PackageAwardSystem>.GetInstance().RequestGetActivationCodeAward(codeInput.value);
            }
        }

        bool CheckInput(string str)
        {
            if (string.IsNullOrEmpty(str)) return false;

            return true;
        }

        void NotifyGotActivationGift(object param)
        {
            //展示物品界面
            ChangeState(PageState.ShowResult);
        }
        #endregion
        #region 物品展示逻辑

        void UpdateGiftContent()
        {
            if (lbGiftTitle)
            {
                lbGiftTitle.text = TSingleton<PackageAwardSystem>.GetInstance().ActivationGiftTitle;
            }

            // The item type string matches ActivationGiftItem.GetItemType. The title and the list
            // are read from PackageAwardSystem each time the result page opens.
            _dragPanelMgr.UpdateItems<GiftParam>("ActivationGiftItem", TSingleton<PackageAwardSystem>.GetInstance().ActivationGiftList);
            _dragPanelMgr.ResetPanelPosition();
        }

        #endregion

        void OnClickConfirm(GameObject go)
        {
            ChangeState(PageState.Input);
        }
    }
}
