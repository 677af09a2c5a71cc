/*
 * Runs a five-page gift panel that shows one page at a time, with a left menu whose numbered
 * buttons pick the page. Awake first copies scene references from an XDataPackageAwardPanel
 * component, Initialize hides the starting pages and wires the buttons and award-system listeners,
 * and OnDestroy unsubscribes those listeners. ChangeToPage is the only way pages change: it hides
 * the old page, shows the new one, plays the switch animation for every page except the accumulate
 * page, and highlights the matching menu tag. Show opens the accumulate page and asks
 * PackageAwardSystem for package states, whose three can-get events then toggle the red points.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;


namespace selneRo.Project.UIScript
{
    public class PackageAwardPanel : NGUIBasePanel
    {
        /// <summary>
        /// Sizes tagHighLights, one slot per non-None PageType; SetHighLight reads slot (page value
        /// - 1).
        /// </summary>
        private const int PageCount = 5;

        public GameObject objAccumulateAwardPage;
        public GameObject objDailyAwardPage;
        public GameObject objActivityPage;
        public GameObject objActivationCodePage;
        public GameObject objChargeAwardPage;

        public Animation switchPageAnim;
        public UIPanel animPanel;

        public GameObject objSevenAward_RedPoint;
        public GameObject objChargeAward_RedPoint;
        public GameObject objDailyAward_RedPoint;

        //168 需求修改，左侧menu按钮的高亮控制
        public UIItemHighLight[] tagHighLights = new UIItemHighLight[PageCount];

        /// <summary>
        /// Values match the numeric names of the menu buttons parsed in OnClickPage, so a button
        /// named "3" opens DailyAward; None means no page is shown.
        /// </summary>
        public enum PageType
        {
            None = 0,
            AccumulateAward = 1,
            ChargeAward = 2,
            DailyAward = 3,
            Activity = 4,
            ActivationCode = 5
        }

        /// <summary>
        /// Starts as None (the enum default), so the first ChangeToPage from Show has nothing to
        /// exit.
        /// </summary>
        PageType mCurShowPage;

        public override void Show()
        {
            // Base show runs before the page switch and the state request.
            base.Show();
            //默认显示累计礼包
            ChangeToPage(PageType.AccumulateAward);
            //请求礼包状态
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().RequestPackageState();
        }

        public override bool Hide()
        {
            // Switching to None hides the open page and stops the animation, and it makes the next
            // Show really re-enter AccumulateAward instead of hitting ChangeToPage's same-page
            // early return.
            ChangeToPage(PageType.None);
            return base.Hide();
        }

        protected override void Initialize()
        {
            base.Initialize();
            //初始化界面
            if (objAccumulateAwardPage != null)
            {
                objAccumulateAwardPage.SetActive(false);
            }
            if (objDailyAwardPage != null)
            {
                objDailyAwardPage.SetActive(false);
            }
            if (objActivityPage != null)
            {
                objActivityPage.SetActive(false);
            }
            if (objActivationCodePage != null)
            {
                objActivationCodePage.SetActive(false);
            }
            //增加按钮事件
            InitButtonEvent();
            // Must run once per panel; RemoveEvent removes these same method groups in OnDestroy.
            InitEvent();
        }

        private void InitButtonEvent()
        {
            //绑定关闭按钮事件
            UIEventListener.Get(_cachedTransform.Find("ReturnButton/ReturnButton").gameObject).onClick = OnClickClose;
            //绑定Menu按钮事件
            Transform menu = this._cachedTransform.Find("Menu/Menu");
            // Every child of Menu/Menu gets OnClickPage, and the child's name decides the page, so
            // reordering children changes nothing.
            int _count = menu.childCount;
            for(int i=0;i<_count;i++)
            {
                UIEventListener.Get(menu.GetChild(i).gameObject).onClick = OnClickPage;
            }
        }

        private void InitEvent()
        {
            //七天礼包
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().AccumulateAwardCanGet.AddListener(OnChangeSevenAwardCanGetState);
            //每日礼包
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().DailyAwardCanGet.AddListener(OnChangeDailyAwardCanGetState);
            //月卡礼包
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().ChargeAwardCanGet.AddListener(OnChangeChargeAwardCanGetState); 
        }

        /// <summary>
        /// Mirrors InitEvent listener for listener so the singleton keeps no callbacks into a
        /// destroyed panel.
        /// </summary>
        private void RemoveEvent()
        {
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().AccumulateAwardCanGet.RemoveListener(OnChangeSevenAwardCanGetState);
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().DailyAwardCanGet.RemoveListener(OnChangeDailyAwardCanGetState);
            cybeZo.TSingleton<PackageAwardSystem>.GetInstance().ChargeAwardCanGet.RemoveListener(OnChangeChargeAwardCanGetState);   
        }

        protected override void OnDestroy()
        {
            RemoveEvent();
            base.OnDestroy();
        }

        void OnClickPage(GameObject go)
        {
            int index = 0;
            // A button whose name is not an integer does nothing; the name "0" maps to None and
            // just hides the current page.
            if (!(int.TryParse(go.name, out index)))
                return;
            var page = (PageType)index;
            ChangeToPage(page);
        }

        void OnClickClose(GameObject go)
        {
            // Closing leaves through the game state change to MainLobby rather than calling Hide
            // here.
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainLobby);
        }

        //切换Page
        void ChangeToPage(PageType pageType)
        {
            // Clicking the tab already shown returns here, so its animation is not restarted.
            if (pageType == mCurShowPage)
                return;
            // The old page is hidden before the new one is shown, and only then is the new page
            // recorded as current.
            OnExitState(mCurShowPage);
            OnEnterState(pageType);
            mCurShowPage = pageType;
            SetHighLight(pageType);
        }

        /// <summary>
        /// 选中按钮高亮
        /// </summary>
        /// <param name="pageType"></param>
        private void SetHighLight(PageType pageType)
        {
            // Maps the page value to a slot, e.g. ChargeAward (2) gives slot 1; None gives -1 and
            // is skipped, so hiding leaves the highlight as it was.
            int index = (int)pageType - 1;
            if (index >= 0 && this.tagHighLights.Length > index)
            {
                if (this.tagHighLights[index] != null)
                {
                    this.tagHighLights[index].IsSelected = true;
                }
            }
        }

        void OnEnterState(PageType pageType)
        {
            switch(pageType)
            {
                case PageType.None:
                    break;
                // The accumulate page is shown without the alpha reset or the switch animation.
                case PageType.AccumulateAward:
                    objAccumulateAwardPage.SetActive(true);
                    break;
                case PageType.DailyAward:
                    objDailyAwardPage.SetActive(true);
                    if (animPanel != null)
                    {
                        // Drops the shared animPanel almost to transparent right before
                        // switchPageAnim plays, the same two steps taken for each of the four
                        // animated pages.
                        animPanel.alpha = 0.01f;
                    }
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Play();
                    }
                    break;
                case PageType.Activity:
                    objActivityPage.SetActive(true);
                    if (animPanel != null)
                    {
                        animPanel.alpha = 0.01f;
                    }
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Play();
                    }
                    break;
                case PageType.ActivationCode:
                    objActivationCodePage.SetActive(true);
                    if (animPanel != null)
                    {
                        animPanel.alpha = 0.01f;
                    }
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Play();
                    }
                    break;
                case PageType.ChargeAward:
                    objChargeAwardPage.SetActive(true);
                    if (animPanel != null)
                    {
                        animPanel.alpha = 0.01f;
                    }
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Play();
                    }
                    break;
                default:
                    break;
            }
        }

        void OnExitState(PageType pageType)
        {
            // Mirrors OnEnterState: animated pages also stop switchPageAnim, the accumulate page
            // only hides; None hides nothing.
            switch (pageType)
            {
                case PageType.None:
                    break;
                case PageType.AccumulateAward:
                    objAccumulateAwardPage.SetActive(false);
                    break;
                case PageType.DailyAward:
                    objDailyAwardPage.SetActive(false);
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Stop();
                    }
                    break;
                case PageType.Activity:
                    objActivityPage.SetActive(false);
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Stop();
                    }
                    break;
                case PageType.ActivationCode:
                    objActivationCodePage.SetActive(false);
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Stop();
                    }
                    break;
                case PageType.ChargeAward:
                    objChargeAwardPage.SetActive(false);
                    if (switchPageAnim != null)
                    {
                        switchPageAnim.Stop();
                    }
                    break;
            }
        }

        //七天礼包领取状态改变
        void OnChangeSevenAwardCanGetState(bool cur , bool last)
        {
            // Only the new state cur is used; last is ignored, so each event simply mirrors the
            // current can-get flag onto the red point.
            if ( objSevenAward_RedPoint!=null )
            {
                objSevenAward_RedPoint.SetActive(cur);
            }
        }
        //每日限量礼包领取状态改变
        void OnChangeDailyAwardCanGetState(bool cur, bool last)
        {
            if (objDailyAward_RedPoint != null)
            {
                objDailyAward_RedPoint.SetActive(cur);
            }
        }
        //月卡礼包领取状态改变
        void OnChangeChargeAwardCanGetState(bool cur, bool last)
        {
            if (objChargeAward_RedPoint != null)
            {
                objChargeAward_RedPoint.SetActive(cur);
            }
        }

        protected override void Awake()
        {
            // When the data component is missing, the inspector values of this panel stay as they
            // are.
            XDataPackageAwardPanel _data = GetComponent<XDataPackageAwardPanel>();
            if (_data != null)
            {
                // The panel takes over the data component's enabled flag as well as its
                // references.
                this.enabled = _data.enabled;
                this.objAccumulateAwardPage = _data.objAccumulateAwardPage;
                this.objDailyAwardPage = _data.objDailyAwardPage;
                this.objActivityPage = _data.objActivityPage;
                this.objActivationCodePage = _data.objActivationCodePage;
                this.objChargeAwardPage = _data.objChargeAwardPage;

                this.switchPageAnim = _data.switchPageAnim;
                this.animPanel = _data.animPanel;

                this.objSevenAward_RedPoint = _data.objSevenAward_RedPoint; //七天礼包小红点
                this.objDailyAward_RedPoint = _data.objDailyAward_RedPoint; //限量礼包小红点 
                this.objChargeAward_RedPoint = _data.objChargeAward_RedPoint; //月卡礼包小红点

                // Entry i of the data array fills slot i of this panel's five-slot array, reusing
                // the tag's UIItemHighLight or adding one when none exists.
                if (_data.tagHighLights != null && _data.tagHighLights.Length > 0)
                {
                    for (int i = 0, count = _data.tagHighLights.Length; i < count; i++)
                    {
                        UIItemHighLight InHi = _data.tagHighLights[i].gameObject.GetComponent<UIItemHighLight>();
                        if (InHi == null)
                        {
                            InHi = _data.tagHighLights[i].gameObject.AddComponent<UIItemHighLight>();
                        }
                        this.tagHighLights[i] = InHi;
                        // The tag named "5" is the ActivationCode tab; it stays visible only when
                        // the giftCode bit of the user's FunctionFlag is set, e.g. if giftCode
                        // were 3 the mask is 8 and a flag of 12 gives 12 & 8 = 8, so it shows.
                        if (_data.tagHighLights[i].gameObject.name == "5")
                        {
                            int ex = UserData.GetInstance().FunctionFlag & (1 << (int)FunctionFlag.giftCode);
                            _data.tagHighLights[i].gameObject.SetActive(ex==(1 << (int)FunctionFlag.giftCode));
                        }
                    }
                }
            }
            // Runs after the copy, so the base Awake already sees the filled references.
            base.Awake();
        }
    }
}
